/*
 * Builds the attendance check request and applies its reply. MakeInput records the check time in
 * attendance data before writing the request header, so the time is stored even if no reply ever
 * arrives. On success, ProcessOutput stores the last day, adds each prize by day and each attached
 * message, then raises AttendanceCheckOutput. already_attend raises AttendanceAlreadyCheck, and
 * any other result opens a developer error popup.
 */
using System;
using System.Xml;

//==================================================================================================
//==================================================================================================
namespace Protocol
{
    //==================================================================================================
	//==================================================================================================
	public class AttendanceCheck
	{
		//==================================================================================================
		public static XmlDocument MakeInput()
		{
            GameData._attendanceData.SetLastCheckTime();

            XmlDocument inputDoc = new XmlDocument();
            Common.WriteInputHeader(inputDoc, "event_attendance_check_input", true, true);

			return inputDoc;
		}

        public static void ProcessOutput(XmlDocument outputDoc)
		{
			XmlNode rootNode = outputDoc.DocumentElement;
			Util.Assert( rootNode.Attributes.GetNamedItem("type").Value == "event_attendance_check_output", String.Empty );

			// The result element's first child holds the result code as text, e.g. success.
			string resultCodeStr = rootNode["result"].FirstChild.Value;

			if( resultCodeStr == "success" )
			{
                XmlNode eventAttendanceCheckNode = rootNode["event_attendance_check"];
                
                // Parsed as Int32; a missing attribute or a non-numeric value throws instead of
                // being skipped.
                GameData._attendanceData.LastDay = Convert.ToInt32(eventAttendanceCheckNode.Attributes["last_day"].Value);
                 
                // Relative path to each attendance_prize under attendance_prizes; an empty list
                // adds nothing.
                XmlNodeList attendancePrizeNodeList = eventAttendanceCheckNode.SelectNodes("attendance_prizes/attendance_prize");
                
                foreach( XmlNode attendancePrizeNode in attendancePrizeNodeList )
                {
                    int day = Convert.ToInt32(attendancePrizeNode.Attributes["day"].Value);
                    
                    GameData._attendanceData.AddAttendancePrize(day, new CommonPrize(attendancePrizeNode["prize"]));
                }

                XmlNodeList messageNodeList = eventAttendanceCheckNode.SelectNodes("messages/message");
                
                foreach ( XmlNode msgNode in messageNodeList )
                {
                    // Every message here gets the Normal type; expired_date is stored in Date as
                    // an integer, and the title keeps its code plus two raw parameter strings.
                    MessageNormal message = new MessageNormal();
                    
                    message.Type = MsgType.Normal;
                    message.Id = Convert.ToInt32(msgNode.Attributes["id"].Value);
                    message.Date = Convert.ToInt32(msgNode.Attributes["expired_date"].Value);

                    XmlNode titleNode = msgNode["title"];
                    message.Title = new MsgTitle();
                    message.Title.Code = Convert.ToInt32(titleNode.Attributes["code"].Value);
                    message.Title.Param1 = titleNode.Attributes["param1"].Value;
                    message.Title.Param2 = titleNode.Attributes["param2"].Value;

                    message.Prize = new CommonPrize(msgNode["prize"]);

                    GameData._messageData.Add(message);
                }

                // The whole reply document is passed as the event payload.
                Pj1._gameMgr.OnGameEvent( Pj1.GameEvent.AttendanceCheckOutput, outputDoc );
			}
            else if ( resultCodeStr == "already_attend")
            {
                Pj1._gameMgr.OnGameEvent( Pj1.GameEvent.AttendanceAlreadyCheck, outputDoc );
			}
			else
			{
				string resultMsg = string.Empty;
                
				// Known codes map to fixed text; any other code is shown as "Error : " followed by
				// the raw code.
				switch( resultCodeStr )
				{
					case "invalid":			resultMsg = "invalid : 비정상 입력값"; break;
					case "token_failed":	resultMsg = "token_failed : 인증 실패, 로그인 화면으로 돌아갈 것"; break;
					case "verify_fail":		resultMsg = "검증 실패"; break;
					default:				resultMsg = "Error : " + resultCodeStr; break;
				}

                CommonUi.SetDevErrorPopup(resultMsg);
			}
		}
	}
}
