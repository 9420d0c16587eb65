using System.Collections.Generic;

/// <summary>
/// The attendance event: the last day checked, the prize of each day, and when the check was sent.
/// </summary>
public class AttendanceData
{
	public int LastDay { get; set; }
	public long LastCheckTime { get; private set; }

	private Dictionary<int, CommonPrize> _prizeDic = new Dictionary<int, CommonPrize>();

	public void SetLastCheckTime()
	{
		LastCheckTime = Util.GetUnixTimestampUtcNow();
	}

	public void AddAttendancePrize(int day, CommonPrize prize)
	{
		_prizeDic[day] = prize;
	}

	/// <summary>
	/// Null for a day without a prize.
	/// </summary>
	public CommonPrize GetAttendancePrize(int day)
	{
		CommonPrize prize;
		_prizeDic.TryGetValue(day, out prize);
		return prize;
	}
}
