/*
 * Keeps one static list of pending timed callbacks shared by all callers. Add queues an entry, and
 * Update must be called repeatedly to fire and drop entries whose due time has reached Unity's
 * Time.time. Clear and ClearAll drop entries before they fire.
 */
using System.Collections.Generic;
using UnityEngine;

internal class TimeCbMgr
{
    static private List<TimeCbData> _timeCbDataList = new List<TimeCbData>();

    //====================================================================================================
    //UMethod: Add
    //args: 
    //  -TimeCbDatatimeCbData
    //returns: null
    //desc: Add a new time call back
    //====================================================================================================
    static public void Add(TimeCbData timeCbData)
    {
        // There is no check for duplicates or past times, so an entry already due fires on the
        // next Update.
        _timeCbDataList.Add(timeCbData);
    }
    //====================================================================================================
    //UMethod: Update
    //args: 
    //returns: null
    //desc: do update
    //====================================================================================================
    static public void Update()
    {
        // Time is read once, so every entry in a pass is compared with it: at 5.0, an entry due at
        // 5.0 fires and one due at 5.01 waits.
        float currTime = Time.time;
        // Walking backward means a removal does not shift entries still to be visited.
        for (int ix = _timeCbDataList.Count - 1; ix >= 0; ix--)
        {
            // A handler may call Clear or ClearAll and shrink the list below ix, so such indexes
            // are skipped.
            if (ix >= _timeCbDataList.Count)
            {
                continue;
            }
            TimeCbData timeCbData = _timeCbDataList[ix];

            if (timeCbData._callBackTime <= currTime)
            {
                timeCbData._timeCbHandler(timeCbData._callBackParam);

                // The entry is removed by value rather than at index ix because the handler may
                // have changed the list and moved it.
                _timeCbDataList.Remove(timeCbData);
            }
        }
    }
    //====================================================================================================
    //UMethod: Clear
    //args: 
    //  -object clearKey 要清除回调的对象
    //returns: null
    //desc: 处理clear某个对象
    //====================================================================================================
    static public void Clear(object clearKey)
    {
        // The loop walks backward for the same reason as Update, and every entry with a matching
        // key is removed.
        for (int ix = _timeCbDataList.Count - 1; ix >= 0; ix--)
        {
            TimeCbData timeCbData = _timeCbDataList[ix];

            if (timeCbData._clearKey == clearKey)
            {
                _timeCbDataList.Remove(timeCbData);
            }
        }
    }
    //====================================================================================================
    //UMethod: ClearAll
    //args: 
    //returns: null
    //desc: clear all
    //====================================================================================================
    static public void ClearAll()
    {
        _timeCbDataList.Clear();
    }
}
