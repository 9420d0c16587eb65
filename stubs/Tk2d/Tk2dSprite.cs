// Stands in for 2D Toolkit (tk2d): sprites as state only, a collection of named sprite definitions
// and a sprite showing one of them, with its colour and scale.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public List<tk2dSpriteDefinition> spriteDefinitions = new List<tk2dSpriteDefinition>();

	public int GetSpriteIdByName(string name)
	{
		int id = spriteDefinitions.FindIndex(d => d.name == name);
		if (id < 0)
		{
			spriteDefinitions.Add(new tk2dSpriteDefinition { name = name });
			id = spriteDefinitions.Count - 1;
		}
		return id;
	}
}

public class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData Collection;
	public int spriteId;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	static readonly tk2dSpriteDefinition Blank = new tk2dSpriteDefinition { name = string.Empty };

	// An id the collection has no definition for shows a blank, unnamed sprite.
	public tk2dSpriteDefinition CurrentSprite =>
		Collection == null ? null : spriteId >= 0 && spriteId < Collection.spriteDefinitions.Count ? Collection.spriteDefinitions[spriteId] : Blank;

	public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }

	public bool SetSprite(string spriteName)
	{
		if (Collection == null)
			return false;
		spriteId = Collection.GetSpriteIdByName(spriteName);
		return true;
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}
