/// <summary>
/// Sends the secure type report once, when the first login page opens; its reply ends it.
/// </summary>
public class SecureTypeMgr
{
	private static bool _isReported = false;

	public static void Init()
	{
		if (!_isReported)
		{
			Pj1.RequestWww("secure_type_report", Protocol.SecureTypeReport.MakeInput(), false);
		}
	}

	/// <summary>
	/// Called after every handler has had the report's reply.
	/// </summary>
	public static void HandleSecureTypeReportOutput()
	{
		_isReported = true;
	}
}
