/// <summary>
/// Holds one timed callback; the time is in seconds, the parameter is passed to the handler, and
/// _clearKey is set from the constructor argument.
/// </summary>
public class TimeCbData
{

	public delegate void TimeCbHandler(object param);

    #region Properties
    public TimeCbHandler _timeCbHandler = null;	
	public object _callBackParam;				// 이벤트 callback function 실행 시 전달되는 파라미터
	public float _callBackTime;                 // seconds, 일반적으로 60.0f = one minute
    public object _clearKey = null;
    #endregion Properties
    public TimeCbData(TimeCbHandler timeCbHandler, object callBackParam, float callBackTime, object clearKey)
	{
		_timeCbHandler = timeCbHandler;
		_callBackParam = callBackParam;
		_callBackTime = callBackTime;
        _clearKey = clearKey;
    }
}
