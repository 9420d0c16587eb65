/*
 * Gathers diagnostic context and reports errors in three ways: to Bugsnag, to an XML file in local
 * storage, and as an XML file uploaded over FTP. Each report is built from the current user's two
 * ids, the optional protocol input text, the page and stage change histories and assert list kept
 * in Util, and the first error recorded by any sender. The Bugsnag senders need a persistent
 * BugReport object carrying this component. The first call only creates that object and parks the
 * error on it, and the component's Update sends it on a later frame. The local and FTP senders
 * empty Util's histories after reading them; the Bugsnag senders leave them in place.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Linq;


/// <summary>
/// Instances on the BugReport object act as a one-slot queue for reports that arrived before that
/// object existed.
/// </summary>
public class ErrorReport : MonoBehaviour
{
    /// <summary>
    /// Pending report: a non-empty _nextSendError or a non-null _nextSendException is sent by
    /// Update and then reset.
    /// </summary>
    public bool _nextSendProtocol = false;
    public Exception _nextSendException = null;
    public string _nextSendError = string.Empty;
    /// <summary>
    /// Attached to a report only when the caller passes protocol as true and this text is
    /// non-empty.
    /// </summary>
    public static string _protocolInput = string.Empty;
    
    /// <summary>
    /// Shared by all three senders. The first report fills it with that report's assert log and
    /// message, and every later report includes it as firstErrorLog. Nothing here clears it, so it
    /// keeps the first error for as long as the static state lives.
    /// </summary>
    private static string _firstError = string.Empty;

    /// <summary>
    /// Credentials handed to FtpUtil together with the configured address for each upload.
    /// </summary>
    private static string kId = "FTP_USER_PLACEHOLDER";
    private static string kPassward = "FTP_PASSWORD_PLACEHOLDER";

    /// <summary>
    /// The instantiated BugReport object. It is null until the first Bugsnag send, which creates it
    /// instead of sending.
    /// </summary>
    static GameObject bugReport = null;

    /// <summary>
    /// Sends a text error to Bugsnag, wrapped in an InvalidOperationException, with the gathered
    /// context string set as Bugsnag.Context.
    /// </summary>
    public static void SendErrorReportBugSnap(string log, bool protocol = false)
    {
        // The whole body sits in a try whose catch ignores every exception, so a failure never
        // reaches the caller and the report is just dropped.
        try
        {

            // On the first call nothing is sent. The BugReport object is created, the log and flag
            // are stored on its new ErrorReport, and that component's Update calls back in. By
            // then bugReport is set, so this branch is skipped.
            if (bugReport == null)
            {
                bugReport = (GameObject)GameObject.Instantiate(ResourcesBundle.Load("BugReport", typeof(GameObject)));
                ErrorReport er = bugReport.AddComponent<ErrorReport>();
                er._nextSendError = log;
                er._nextSendProtocol = protocol;
                return;
            }
            // Cleared before rebuilding, so if building the new context throws, the previous
            // report's context is not left attached.
            Bugsnag.Context = string.Empty;
            string assertLog = string.Empty;
            string user_id = string.Empty;
            // Without user data both ids stay empty and show up as [[[]]] in the context.
            if (GameData._userData != null)
            {
                user_id = GameData._userData._userNid;
            }
            string username = string.Empty;
            if (GameData._userData != null)
            {
                username = GameData._userData._userSid;
            }


            // Each value is wrapped in triple brackets, e.g. ids 12 and abc give
            // [[[12]]][[[abc]]], which keeps empty values visible.
            assertLog += string.Format("[[[{0}]]]", user_id);
            assertLog += string.Format("[[[{0}]]]", username);
            if (protocol && _protocolInput != string.Empty)
            {
                assertLog += string.Format("protocolInput : [[[{0}]]] ", _protocolInput);
            }


            // Joins the page history in order with ->, e.g. Title, Lobby, Shop becomes
            // Title->Lobby->Shop. An empty list yields an empty string.
            string pageChangePass = string.Empty;
            for (int i = 0; i < Util._pageChangeList.Count; ++i)
            {
                if (pageChangePass != string.Empty)
                {
                    pageChangePass = string.Format("{0}->{1}", pageChangePass, Util._pageChangeList[i]);
                }
                else
                {
                    pageChangePass = Util._pageChangeList[i];
                }
            }
            assertLog += string.Format("pageChangePass : [[[{0}]]]", pageChangePass);

            string stageChangePass = string.Empty;
            for (int i = 0; i < Util._stageChangeList.Count; ++i)
            {
                if (stageChangePass != string.Empty)
                {
                    stageChangePass = string.Format("{0}->{1}", stageChangePass, Util._stageChangeList[i]);
                }
                else
                {
                    stageChangePass = Util._stageChangeList[i];
                }
            }
            assertLog += string.Format("stageChangePass : [[[{0}]]]", stageChangePass);

            // Asserts are joined with four dots, e.g. a and b become a....b. This local differs
            // from assertLog only in letter case.
            string assertlog = string.Empty;
            for (int i = 0; i < Util._assertList.Count; ++i)
            {
                if (assertlog != string.Empty)
                {
                    assertlog = string.Format("{0}....{1}", assertlog, Util._assertList[i]);
                }
                else
                {
                    assertlog = Util._assertList[i];
                }
            }
            assertLog += string.Format("assertlog : [[[{0}]]]", assertlog);

            // The very first report stores its own assert log and message but does not attach
            // firstErrorLog; only later reports carry it.
            if (_firstError == string.Empty)
            {
                _firstError = string.Format("First Assert : {0}, First ErrorLog : {1}", assertlog, log);
            }
            else
            {
                assertLog += string.Format("firstErrorLog : [[[{0}]]]", _firstError);
            }


            Bugsnag.Context = assertLog;

            Bugsnag.Notify(new InvalidOperationException(log));

        }
        catch
        {
        }

    }

    /// <summary>
    /// Exception variant of the Bugsnag sender. It builds the same context and notifies with the
    /// exception itself. Its deferred first call stores only the exception, so the replay from
    /// Update runs with protocol false.
    /// </summary>
    public static void SendErrorReportBugSnap(Exception e, bool protocol = false)
    {
        try
        {

            if (bugReport == null)
            {
                bugReport = (GameObject)GameObject.Instantiate(ResourcesBundle.Load("BugReport", typeof(GameObject)));
                ErrorReport er = bugReport.AddComponent<ErrorReport>();
                er._nextSendException = e;
                return;
            }
            Bugsnag.Context = string.Empty;
            string assertLog = string.Empty;
            string user_id = string.Empty;
            if (GameData._userData != null)
            {
                user_id = GameData._userData._userNid;
            }
            string username = string.Empty;
            if (GameData._userData != null)
            {
                username = GameData._userData._userSid;
            }


            assertLog += string.Format("[[[{0}]]]", user_id);
            assertLog += string.Format("[[[{0}]]]", username);
           
            if (protocol && _protocolInput != string.Empty)
            {
                assertLog += string.Format("protocolInput : [[[{0}]]] ", _protocolInput);
            }


            string pageChangePass = string.Empty;
            for (int i = 0; i < Util._pageChangeList.Count; ++i)
            {
                if (pageChangePass != string.Empty)
                {
                    pageChangePass = string.Format("{0}->{1}", pageChangePass, Util._pageChangeList[i]);
                }
                else
                {
                    pageChangePass = Util._pageChangeList[i];
                }
            }
            assertLog += string.Format("pageChangePass : [[[{0}]]]", pageChangePass);

            string stageChangePass = string.Empty;
            for (int i = 0; i < Util._stageChangeList.Count; ++i)
            {
                if (stageChangePass != string.Empty)
                {
                    stageChangePass = string.Format("{0}->{1}", stageChangePass, Util._stageChangeList[i]);
                }
                else
                {
                    stageChangePass = Util._stageChangeList[i];
                }
            }
            assertLog += string.Format("stageChangePass : [[[{0}]]]", stageChangePass);

            string assertlog = string.Empty;
            for (int i = 0; i < Util._assertList.Count; ++i)
            {
                if (assertlog != string.Empty)
                {
                    assertlog = string.Format("{0}....{1}", assertlog, Util._assertList[i]);
                }
                else
                {
                    assertlog = Util._assertList[i];
                }
            }
            assertLog += string.Format("assertlog : [[[{0}]]]", assertlog);


            if (_firstError == string.Empty)
            {
                // The exception's ToString is used here, so the stored first error includes its
                // type, message and stack trace.
                _firstError = string.Format("First Assert : {0}, First ErrorLog : {1}", assertlog, e.ToString());
            }
            else
            {
                assertLog += string.Format("firstErrorLog : [[[{0}]]]", _firstError);
            }


            Bugsnag.Context = assertLog;

            Bugsnag.Notify(e);

        }
        catch
        {
        }
    }

    /// <summary>
    /// Replays a report queued before bugReport existed. A queued text error is sent before a
    /// queued exception, and each field is reset after its send, so each goes out once.
    /// </summary>
    void Update()
    {
        try
        {
            if (_nextSendError != string.Empty)
            {

                SendErrorReportBugSnap(_nextSendError, _nextSendProtocol);
                _nextSendError = string.Empty;
                _nextSendProtocol = false;
            }
            if (_nextSendException != null)
            {
                SendErrorReportBugSnap(_nextSendException);
                _nextSendException = null;
            }
        }
        catch
        {
            // If anything throws, the whole queue is emptied anyway, so the same report is not
            // retried every frame.
            _nextSendError = string.Empty;
            _nextSendProtocol = false;
            _nextSendException = null;
        }
    }

    /// <summary>
    /// Writes the report as an XML file in local storage instead of sending it. A single res
    /// element holds the ids, version and build info, the server, device model, OS version, the log
    /// and the histories as attributes.
    /// </summary>
    public static void SendErrorReportLocal(string log, bool protocol = false)
    {

        string user_id = string.Empty;
        if (GameData._userData != null)
        {
            user_id = GameData._userData._userNid;
        }
        string username = string.Empty;
        if (GameData._userData != null)
        {
            username = GameData._userData._userSid;
        }
        XmlDocument doc = new XmlDocument();
        doc.AppendChild(doc.CreateXmlDeclaration("1.0", "UTF-8", null));
        XmlElement root = doc.AppendChild(doc.CreateElement("res")) as XmlElement;

        root.SetAttribute("user_id", user_id);
        root.SetAttribute("username", username);
        // SetAttribute on an existing name replaces its value, so the Device attribute set again
        // below with the device model is the one that is saved.
        root.SetAttribute("Device", "Android");
        root.SetAttribute("ProtocolVersion", Version.GetProtocolVersion());
        root.SetAttribute("ClientVersion", Version.GetCurViewVersion());
        root.SetAttribute("BuildTime", Version.GetBuildTime());
        root.SetAttribute("Current_Server", Util.GetCurrentServer().ToString());
        root.SetAttribute("Device", HtSystemInfo.getDeviceModel());
        root.SetAttribute("OSVersion", HtSystemInfo.getOsVersion());
        root.SetAttribute("log", log);
        if (protocol && _protocolInput != string.Empty)
        {
            root.SetAttribute("protocolInput", _protocolInput);
        }


        string pageChangePass = string.Empty;
        for (int i = 0; i < Util._pageChangeList.Count; ++i)
        {
            if (pageChangePass != string.Empty)
            {
                pageChangePass = string.Format("{0}->{1}", pageChangePass, Util._pageChangeList[i]);
            }
            else
            {
                pageChangePass = Util._pageChangeList[i];
            }
        }
        root.SetAttribute("pageChangePass", pageChangePass);
        // Unlike the Bugsnag senders, this path empties the page, stage and assert histories and
        // resets Util._assertCount. The next report therefore lists only what happened after this
        // one.
        Util._pageChangeList.Clear();

        string stageChangePass = string.Empty;
        for (int i = 0; i < Util._stageChangeList.Count; ++i)
        {
            if (stageChangePass != string.Empty)
            {
                stageChangePass = string.Format("{0}->{1}", stageChangePass, Util._stageChangeList[i]);
            }
            else
            {
                stageChangePass = Util._stageChangeList[i];
            }
        }
        root.SetAttribute("stageChangePass", stageChangePass);
        Util._stageChangeList.Clear();

        string assertlog = string.Empty;
        for (int i = 0; i < Util._assertList.Count; ++i)
        {
            if (assertlog != string.Empty)
            {
                assertlog = string.Format("{0}....{1}", assertlog, Util._assertList[i]);
            }
            else
            {
                assertlog = Util._assertList[i];
            }
        }
        root.SetAttribute("assertlog", assertlog);

        if (_firstError == string.Empty)
        {
            _firstError = string.Format("First Assert : {0}, First ErrorLog : {1}", assertlog, log);
        }
        else
        {
            root.SetAttribute("firstErrorLog", _firstError);
        }
        Util._assertList.Clear();
        Util._assertCount = 0;

        MemoryStream stm = new MemoryStream();

        doc.Save(stm);

        string localpath = string.Empty;
        string localFileName = string.Empty ;
        
        localpath =  string.Format("{0}/ConnectBefore", Util.GetCurrentServer().ToString() );
        System.DateTime ctime = System.DateTime.Now;
        int month = ctime.Month;
        string AddMon = string.Empty;
        if (month < 10)
        {
            AddMon = "0";
        }
        int date = ctime.Day;
        string AddDate = string.Empty;
        if (date < 10)
        {
            AddDate = "0";
        }
        int hour = ctime.Hour;
        string AddHour = string.Empty;
        if (hour < 10)
        {
            AddHour = "0";
        }
        int min = ctime.Minute;
        string AddMin = string.Empty;
        if (min < 10)
        {
            AddMin = "0";
        }
        // The name is the UTC year followed by two-digit local month, day, hour and minute and
        // then the local second. For example, month 3, day 4, hour 9, minute 5 and second 7 give
        // the year followed by 030409057.xml.
        localFileName =string.Format("{1}{2}{3}{4}{5}{6}.xml", Util.GetCurrentServer().ToString(), DateTime.UtcNow.Year, AddMon + DateTime.Now.Month.ToString(),  AddDate + DateTime.Now.Day.ToString(), AddHour + DateTime.Now.Hour.ToString(), AddMin + DateTime.Now.Minute.ToString(), DateTime.Now.Second.ToString());



        // Two reports written within the same second get the same name, and XmlDocument.Save
        // replaces the earlier file.
        string localFilePath = Util.PathForDocumentFiles(localFileName);

        // A failed save is ignored: no file is written and no error is raised.
        try
        {
            doc.Save(localFilePath);
        }
        catch
        {
        }

        stm.Close();
    }

    /// <summary>
    /// Builds the same XML as SendErrorReportLocal and uploads it to the FTP address read from the
    /// FTPAddress component on the Db/FTPAddress resource. If that resource does not load as a
    /// GameObject, it returns without reporting anything.
    /// </summary>
    public static void SendErrorReportFTP(string log, bool protocol = false)
    {
        GameObject ftpobj = ResourcesBundle.Load("Db/FTPAddress") as GameObject;

        if (ftpobj == null)
        {
            return;
        }
        FTPAddress ftpAddress = ftpobj.GetComponent<FTPAddress>();

        string ftpaddress = ftpAddress._ftpAddress;
        // When the configured address begins with one particular local prefix, a fixed remote
        // address is used instead.
        if ( ftpaddress.StartsWith( "ftp://127.0.0.1:5001") )
        {
            ftpaddress = "ftp://203.0.113.10:50021";
        }

        string user_id = string.Empty;
        if (GameData._userData != null )
        {
            user_id = GameData._userData._userNid;
        }
        string username = string.Empty;
        if (GameData._userData != null)
        {
            username = GameData._userData._userSid;
        }

        XmlDocument doc = new XmlDocument();
        doc.AppendChild(doc.CreateXmlDeclaration("1.0", "UTF-8", null));
        XmlElement root = doc.AppendChild(doc.CreateElement("res")) as XmlElement;


        root.SetAttribute("user_id", user_id);
        root.SetAttribute("username", username);
        root.SetAttribute("Device", "Android");
        root.SetAttribute("ProtocolVersion", Version.GetProtocolVersion());
        root.SetAttribute("ClientVersion", Version.GetCurViewVersion());
        root.SetAttribute("BuildTime", Version.GetBuildTime());
        root.SetAttribute("Current_Server", Util.GetCurrentServer().ToString());
        root.SetAttribute("Device", HtSystemInfo.getDeviceModel());
        root.SetAttribute("OSVersion", HtSystemInfo.getOsVersion());
        root.SetAttribute("log", log);
        if (protocol && _protocolInput != string.Empty)
        {
            root.SetAttribute("protocolInput", _protocolInput);
        }


        string pageChangePass = string.Empty;
        for(int i=0;i<Util._pageChangeList.Count;++i)
        {
            if ( pageChangePass != string.Empty )
            {
                pageChangePass = string.Format("{0}->{1}", pageChangePass, Util._pageChangeList[i]);
            }
            else
            {
               pageChangePass = Util._pageChangeList[i];
            }
        }
        root.SetAttribute("pageChangePass", pageChangePass);
        Util._pageChangeList.Clear();

        string stageChangePass = string.Empty;
        for (int i = 0; i < Util._stageChangeList.Count; ++i)
        {
            if (stageChangePass != string.Empty)
            {
                stageChangePass = string.Format("{0}->{1}", stageChangePass, Util._stageChangeList[i]);
            }
            else
            {
                stageChangePass = Util._stageChangeList[i];
            }
        }
        root.SetAttribute("stageChangePass", stageChangePass);
        Util._stageChangeList.Clear();

        string assertlog = string.Empty;
        for (int i = 0; i < Util._assertList.Count; ++i)
        {
            if ( assertlog != string.Empty )
            {
                assertlog = string.Format("{0}....{1}", assertlog, Util._assertList[i]);
            }
            else
            {
                assertlog = Util._assertList[i];
            }
        }
        root.SetAttribute("assertlog", assertlog);

        if (_firstError == string.Empty)
        {
            _firstError = string.Format("First Assert : {0}, First ErrorLog : {1}", assertlog, log);
        }
        else
        {
            root.SetAttribute("firstErrorLog", _firstError);
        }
        Util._assertList.Clear();
        Util._assertCount = 0;

        // The XML is serialized into memory so its bytes can be handed to Upload.
        MemoryStream stm = new MemoryStream();

        doc.Save(stm);

        string localpath = string.Empty;
        string ftpfile = string.Empty;
        // Before login there is no user id, and the file goes to {server}/ConnectBefore/ named by
        // the full timestamp. Otherwise it goes under
        // {server}/ConnectAfter/{year}{MM}{dd}{HH}/UserID_{id}/, giving one folder per user per
        // hour. For example, id 42 at minute 5, second 7 gives UserID_42/057.xml.
        if ( user_id == string.Empty )
        {

            localpath =  string.Format("{0}/ConnectBefore", Util.GetCurrentServer().ToString() );
            System.DateTime ctime = System.DateTime.Now;
            int month = ctime.Month;
            string AddMon = string.Empty;
            if (month < 10)
            {
                AddMon = "0";
            }
            int date = ctime.Day;
            string AddDate = string.Empty;
            if (date < 10)
            {
                AddDate = "0";
            }
            int hour = ctime.Hour;
            string AddHour = string.Empty;
            if (hour < 10)
            {
                AddHour = "0";
            }
            int min = ctime.Minute;
            string AddMin = string.Empty;
            if (min < 10)
            {
                AddMin = "0";
            }
           

            ftpfile = string.Format("{0}/ConnectBefore/{1}{2}{3}{4}{5}{6}.xml", Util.GetCurrentServer().ToString(), DateTime.UtcNow.Year, AddMon + DateTime.Now.Month.ToString(), AddDate + DateTime.Now.Day.ToString(), AddHour + DateTime.Now.Hour.ToString(), AddMin + DateTime.Now.Minute.ToString(), DateTime.Now.Second.ToString());
        }
        else
        {
            System.DateTime ctime = System.DateTime.Now;
            int month = ctime.Month;
            string AddMon = string.Empty;
            if ( month < 10)
            {
                AddMon = "0";
            }
            int date = ctime.Day;
            string AddDate = string.Empty;
            if (date < 10)
            {
                AddDate = "0";
            }
            int hour = ctime.Hour;
            string AddHour = string.Empty;
            if (hour < 10)
            {
                AddHour = "0";
            }
            int min = ctime.Minute;
            string AddMin = string.Empty;
            if (min < 10)
            {
                AddMin = "0";
            }

            localpath = string.Format("{0}/ConnectAfter/{1}{2}{3}{4}/{5}", Util.GetCurrentServer().ToString(), System.DateTime.Now.Year, AddMon + DateTime.Now.Month.ToString(), AddDate + DateTime.Now.Day.ToString(), AddHour + DateTime.Now.Hour.ToString(), "UserID_" + user_id);
            ftpfile = string.Format("{0}/ConnectAfter/{1}{2}{3}{4}/{5}/{6}{7}.xml", Util.GetCurrentServer().ToString(), System.DateTime.Now.Year, AddMon + DateTime.Now.Month.ToString(), AddDate + DateTime.Now.Day.ToString(), AddHour + DateTime.Now.Hour.ToString(), "UserID_" + user_id,AddMin + DateTime.Now.Minute.ToString(), DateTime.Now.Second);
	   }


        // The folder path goes to FTPDirectioryCheck first, then the full file path and XML bytes
        // go to Upload. Any FTP failure is ignored.
        try
        {
            FtpUtil ftpclient = new FtpUtil(ftpaddress, kId, kPassward);
            ftpclient.FTPDirectioryCheck(localpath);
            ftpclient.Upload(ftpfile, stm.ToArray());
        }
        catch
        {
        }
    	
        stm.Close();
    }

}
