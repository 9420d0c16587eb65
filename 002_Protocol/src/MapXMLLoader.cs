/*
 * Parses the map's XML text asset in a fixed order. It first copies the map-wide attributes onto
 * the TileMap. It then rebuilds _tileData as a flat list of max_x × max_y blank TileData. Each
 * tile element fills the entry at its idx, and each child element is routed by name into that
 * entry's slot arrays. The helpers load prefabs by path and read floats and colours with the
 * invariant culture.
 */
using System;
using System.Xml;
using UnityEngine;
using System.Globalization;

/// <summary>
/// Fills a TileMap from the map data Map/map_{id}:
/// map (tile_set, max_x, max_y, offset_y, rain, colors "r,g,b,a", color rates, bg1..bg3 with
/// bg1_forward..) holding tile (sprite, reverse) with sub, tk_obj, upper_tk_obj, obj, upper_obj and
/// node children, each with its slot.
/// </summary>
public class MapXMLLoader
{
	/// <summary>
	/// Without loadResources only the layout is read; the tile set, object and background prefabs
	/// stay unloaded.
	/// </summary>
	public void MapBinaryLoad(string mapId, TileMap tileMap, bool loadResources)
	{
		TextAsset textAsset = ResourcesBundle.Load(string.Format("Map/map_{0}", mapId), typeof(TextAsset)) as TextAsset;
		XmlDocument mapDoc = new XmlDocument();
		mapDoc.LoadXml(textAsset.text);
		XmlElement mapEle = mapDoc.DocumentElement;

		tileMap._maxTileX = Util.ToInt32(mapEle.GetAttribute("max_x"));
		tileMap._maxTileY = Util.ToInt32(mapEle.GetAttribute("max_y"));
		// An attribute that is absent takes the default given here, 0, and a missing colour
		// attribute comes back white.
		tileMap._tileOffsetY = GetFloat(mapEle, "offset_y", 0f);
		tileMap._rain = mapEle.GetAttribute("rain") == "1";
		tileMap._tileVertexColor = GetColor(mapEle, "tile_color");
		tileMap._tileTkObjVertexColor = GetColor(mapEle, "tile_tk_obj_color");
		tileMap._upperTkObjVertexColor = GetColor(mapEle, "upper_tk_obj_color");
		tileMap._tileObjPixelColor = GetColor(mapEle, "tile_obj_color");
		tileMap._tileObjColorRate = GetFloat(mapEle, "tile_obj_color_rate", 0f);
		tileMap._upperObjPixelColor = GetColor(mapEle, "upper_obj_color");
		tileMap._upperObjColorRate = GetFloat(mapEle, "upper_obj_color_rate", 0f);
		tileMap._backGroundForward1 = mapEle.GetAttribute("bg1_forward") == "1";
		tileMap._backGroundForward2 = mapEle.GetAttribute("bg2_forward") == "1";
		tileMap._backGroundForward3 = mapEle.GetAttribute("bg3_forward") == "1";
		// When loadResources is false, these four fields are not written and keep whatever they
		// held before.
		if (loadResources)
		{
			tileMap._tileSet = LoadPrefab(mapEle.GetAttribute("tile_set"));
			tileMap._backGroundTexPrefab1 = LoadPrefabTr(mapEle.GetAttribute("bg1"));
			tileMap._backGroundTexPrefab2 = LoadPrefabTr(mapEle.GetAttribute("bg2"));
			tileMap._backGroundTexPrefab3 = LoadPrefabTr(mapEle.GetAttribute("bg3"));
		}

		// The list is cleared first so that a reload starts empty. For a 20 × 15 map it then gets
		// 300 entries, and any entry not named by a tile element stays a blank TileData.
		tileMap._tileData.Clear();
		for (int i = 0; i < tileMap._maxTileX * tileMap._maxTileY; ++i)
		{
			tileMap._tileData.Add(new TileData());
		}
		foreach (XmlElement tileEle in mapEle.SelectNodes("./tile"))
		{
			// idx is the flat index into that list. It must be below max_x × max_y or the indexer
			// throws, and a later tile with the same idx overwrites the earlier one's fields.
			TileData data = tileMap._tileData[Util.ToInt32(tileEle.GetAttribute("idx"))];
			data._tileindex = Util.ToInt32(tileEle.GetAttribute("sprite"));
			data._tileReverse = tileEle.GetAttribute("reverse") == "1";
			foreach (XmlElement partEle in tileEle.ChildNodes)
			{
				// slot is read once for every kind of child and chooses the entry in whichever
				// TileData array that kind fills.
				int slot = Util.ToInt32(partEle.GetAttribute("slot"));
				switch (partEle.Name)
				{
					case "sub":
						data._tileSubIndex[slot] = Util.ToInt32(partEle.GetAttribute("sprite"));
						data._tileSubReverses[slot] = partEle.GetAttribute("reverse") == "1";
						break;
					case "tk_obj":
						data._tileTkObjIndex[slot] = Util.ToInt32(partEle.GetAttribute("sprite"));
						data._tileTkObjReverse[slot] = partEle.GetAttribute("reverse") == "1";
						break;
					case "upper_tk_obj":
						data._upperTkObjIndex[slot] = Util.ToInt32(partEle.GetAttribute("sprite"));
						data._upperTkObjRotates[slot] = GetFloat(partEle, "rotate", 0f);
						break;
					case "obj":
						// Without resources the slot is set to null explicitly rather than being
						// left unset.
						data._tileObjPrefabs[slot] = loadResources ? LoadPrefabTr(partEle.GetAttribute("prefab")) : null;
						data._tileObjReverse[slot] = partEle.GetAttribute("reverse") == "1";
						break;
					case "upper_obj":
						data._upperObjPrefabs[slot] = loadResources ? LoadPrefabTr(partEle.GetAttribute("prefab")) : null;
						data._upperObjRotates[slot] = GetFloat(partEle, "rotate", 0f);
						break;
					case "node":
						// A node stores its path attribute as the X index and its no attribute as
						// the Y index.
						data._nodeIndexXs[slot] = Util.ToInt32(partEle.GetAttribute("path"));
						data._nodeIndexYs[slot] = Util.ToInt32(partEle.GetAttribute("no"));
						break;
					default:
						// An unknown element name fails the assert, with the name as the message.
						Util.Assert(false, partEle.Name);
						break;
				}
			}
		}
	}

	static GameObject LoadPrefab(string path)
	{
		// An empty path gives null and loads nothing.
		return path.Length > 0 ? ResourcesBundle.Load(path) as GameObject : null;
	}

	static Transform LoadPrefabTr(string path)
	{
		GameObject prefab = LoadPrefab(path);
		return prefab != null ? prefab.transform : null;
	}

	static float GetFloat(XmlElement ele, string attrName, float defaultValue)
	{
		// The invariant culture makes "0.5" parse the same on devices whose culture uses a decimal
		// comma.
		return ele.HasAttribute(attrName) ? Convert.ToSingle(ele.GetAttribute(attrName), CultureInfo.InvariantCulture) : defaultValue;
	}

	static Color GetColor(XmlElement ele, string attrName)
	{
		if (!ele.HasAttribute(attrName))
		{
			return Color.white;
		}
		// "1,0.5,0.5,1" splits into four parts and becomes Color(1, 0.5, 0.5, 1). A value with
		// fewer than four parts throws when the missing index is read.
		string[] rgba = ele.GetAttribute(attrName).Split(',');
		return new Color(Convert.ToSingle(rgba[0], CultureInfo.InvariantCulture), Convert.ToSingle(rgba[1], CultureInfo.InvariantCulture), Convert.ToSingle(rgba[2], CultureInfo.InvariantCulture), Convert.ToSingle(rgba[3], CultureInfo.InvariantCulture));
	}
}
