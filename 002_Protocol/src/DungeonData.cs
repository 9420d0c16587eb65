using System.Xml;

/// <summary>
/// The dungeon the player is in: episode, chapter and difficulty level, and the map_initialize reply
/// it was entered with.
/// </summary>
public class DungeonData
{
	public int _epId;
	public int _chId;
	public int _level;
	public XmlDocument _mapInitXmlData;
}
