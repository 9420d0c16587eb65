/*
 * Maps map ids to their clear prizes; Add overwrites any prize already stored under the same id.
 */
using System.Collections.Generic;

public class MapClearPrizeData {

	private bool _recievedData = false;
	private Dictionary<string, CommonPrize> _prizeData = new Dictionary<string, CommonPrize>();

	public bool RecievedData {
		get { return _recievedData; }
		set { _recievedData = value; }
	}

	public void Clear() {
		_prizeData.Clear();
	}

	public void Add(string mapId, CommonPrize prize) {
		_prizeData[mapId] = prize;
	}

	public CommonPrize Get(string mapId) {
		if ( !_prizeData.ContainsKey(mapId) ) {
			// If Assert returns, the lookup below still throws KeyNotFoundException for a missing
			// id.
			Util.Assert(false, string.Format("KeyNotFound _prizeData ( mapId {0} )", mapId));
		}
		return _prizeData[mapId];
	}

	public bool ContainsPrize(string mapId) {
		return _prizeData.ContainsKey(mapId);
	}
}
