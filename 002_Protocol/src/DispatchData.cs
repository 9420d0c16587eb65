using System.Collections.Generic;

/// <summary>
/// Running dispatches as the dispatch replies give them: per slot, the unix time the dispatch
/// completes.
/// </summary>
public class DispatchData
{
	public class Slot
	{
		public long _completeTime;
	}

	public List<Slot> _slotList = new List<Slot>();

	/// <summary>
	/// When the last running dispatch completes; 0 with none running.
	/// </summary>
	public long GetLastCompleteTime()
	{
		long last = 0;
		foreach (Slot slot in _slotList)
		{
			if (slot._completeTime > last)
				last = slot._completeTime;
		}
		return last;
	}
}
