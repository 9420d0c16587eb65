using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the pending presentation triggers and fires every due one each frame, in the order added.
/// </summary>
public class BtTriggerMgr
{
	List<HtTrigger> _triggerList = new List<HtTrigger>();

	public void AddTrigger(HtTrigger trigger)
	{
		_triggerList.Add(trigger);
	}

	public void Clear()
	{
		_triggerList.Clear();
	}

	public void Update()
	{
		// A fired trigger may add new ones; those wait for a later pass of this loop.
		int idx = 0;
		while (idx < _triggerList.Count)
		{
			HtTrigger trigger = _triggerList[idx];
			if (trigger._time <= Time.time)
			{
				_triggerList.RemoveAt(idx);
				trigger.Fire();
			}
			else
			{
				++idx;
			}
		}
	}
}
