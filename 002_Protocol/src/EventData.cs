/*
 * Keeps events in the order added, read by index below Count; each Event judges itself against the
 * current unix UTC time.
 */
using System.Collections.Generic;

/// <summary>
/// The time events the server announces: silver or experience bonuses between two times.
/// </summary>
public class EventData
{
	public class Event
	{
		public int silver_rate = 0;
		public int exp_rate = 0;
		public long start_time = 0;
		public long end_time = 0;

		public bool IsSilver { get { return silver_rate > 0; } }
		public bool IsExp { get { return exp_rate > 0; } }
		/// <summary>
		/// At now 100, start_time 100 counts as started and end_time 100 as ended, so an event runs
		/// from its start up to just before its end.
		/// </summary>
		public bool IsStart { get { return Util.GetUnixTimestampUtcNow() >= start_time; } }
		public bool IsEnd { get { return Util.GetUnixTimestampUtcNow() >= end_time; } }
	}

	private List<Event> _eventList = new List<Event>();

	public int Count { get { return _eventList.Count; } }

	public Event GetEvent(int index)
	{
		return _eventList[index];
	}

	public void Add(Event e)
	{
		_eventList.Add(e);
	}

	public void Clear()
	{
		_eventList.Clear();
	}
}
