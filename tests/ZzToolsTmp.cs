public class ZzToolsTmp
{
	[Xunit.Fact]
	public void Ftp ()
	{
		UnityEngine.EngineLoop.Reset ();
		var l = new System.Net.Sockets.TcpListener (System.Net.IPAddress.Loopback, 18080);
		l.Start ();
		var t = System.Threading.Tasks.Task.Run (() => { var c = l.AcceptTcpClient (); var s = c.GetStream (); var w = new System.IO.StreamWriter (s) { AutoFlush = true }; var r = new System.IO.StreamReader (s); w.Write ("220 hi\r\n"); return r.ReadLine (); });
		ErrorReport.SendErrorReportFTP ("log");
		Xunit.Assert.Equal ("USER FTP_USER_PLACEHOLDER", t.Result);
		l.Stop ();
	}
}
