// Stand-in of 2D Toolkit's sprites and sprite collections: they hold sprite names/ids, colour, scale and clip region; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class tk2dSpriteDefinition
{
	public string name;
	// No art ships with the project: every sprite is a 100 x 100 quad (corners: bottom-left, bottom-right, top-left, top-right).
	public Vector3[] positions = { new Vector3(-50f, -50f, 0f), new Vector3(50f, -50f, 0f), new Vector3(-50f, 50f, 0f), new Vector3(50f, 50f, 0f) };
	public Vector2[] uvs = { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) };
}

/// <summary>
/// A collection of named sprites. Without the game's atlases it learns names as they are asked for: looking a name up
/// adds it, so a sprite set by name keeps that name and id.
/// </summary>
public class tk2dSpriteCollectionData : MonoBehaviour
{
	[SerializeField] List<tk2dSpriteDefinition> _definitions = new List<tk2dSpriteDefinition>();

	/// <summary>The collection of sprites that were given none.</summary>
	internal static readonly tk2dSpriteCollectionData Shared = new tk2dSpriteCollectionData();

	public int GetSpriteIdByName(string name)
	{
		int i = _definitions.FindIndex(d => d.name == name);
		if (i >= 0) return i;
		_definitions.Add(new tk2dSpriteDefinition { name = name });
		return _definitions.Count - 1;
	}

	public bool spriteExists(string name) { return _definitions.Exists(d => d.name == name); }

	public tk2dSpriteDefinition GetSpriteDefinition(string name) { return _definitions[GetSpriteIdByName(name)]; }

	internal tk2dSpriteDefinition definition(int id) { return id >= 0 && id < _definitions.Count ? _definitions[id] : null; }
}

public class tk2dBaseSprite : MonoBehaviour
{
	public enum Anchor { LowerLeft, LowerCenter, LowerRight, MiddleLeft, MiddleCenter, MiddleRight, UpperLeft, UpperCenter, UpperRight }

	[SerializeField] tk2dSpriteCollectionData _collection;
	[SerializeField] int _spriteId;
	[SerializeField] Color _color = Color.white;
	[SerializeField] Vector3 _scale = Vector3.one;

	public tk2dSpriteCollectionData Collection
	{
		get { return collection; }
		set { _collection = value; }
	}

	tk2dSpriteCollectionData collection { get { return _collection != null ? _collection : tk2dSpriteCollectionData.Shared; } }

	public int spriteId
	{
		get { return _spriteId; }
		set { _spriteId = value; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	public tk2dSpriteDefinition CurrentSprite { get { return collection.definition(_spriteId); } }

	public tk2dSpriteDefinition GetCurrentSpriteDef() { return CurrentSprite; }

	public int GetSpriteIdByName(string name) { return collection.GetSpriteIdByName(name); }

	public bool SetSprite(int newSpriteId)
	{
		_spriteId = newSpriteId;
		return collection.definition(newSpriteId) != null;
	}

	public bool SetSprite(string spriteName) { return SetSprite(GetSpriteIdByName(spriteName)); }

	public bool SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		_collection = newCollection;
		return SetSprite(newSpriteId);
	}

	public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		_collection = newCollection;
		return SetSprite(spriteName);
	}

	/// <summary>Local bounds of the sprite's quad, scaled.</summary>
	public Bounds GetBounds()
	{
		var def = CurrentSprite ?? new tk2dSpriteDefinition();
		Vector3 min = def.positions[0], max = def.positions[0];
		foreach (var p in def.positions)
		{
			min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
			max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
		}
		var size = max - min;
		return new Bounds(Vector3.Scale((min + max) * 0.5f, _scale), new Vector3(Mathf.Abs(size.x * _scale.x), Mathf.Abs(size.y * _scale.y), Mathf.Abs(size.z * _scale.z)));
	}

	public Bounds GetUntrimmedBounds() { return GetBounds(); }
}

public class tk2dSprite : tk2dBaseSprite
{
	public static tk2dSprite AddComponent(GameObject go, tk2dSpriteCollectionData spriteCollection, int spriteId)
	{
		var sprite = go.AddComponent<tk2dSprite>();
		sprite.SetSprite(spriteCollection, spriteId);
		return sprite;
	}
}

public class tk2dClippedSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 _clipBottomLeft = Vector2.zero;
	[SerializeField] Vector2 _clipTopRight = Vector2.one;

	public Vector2 clipTopRight
	{
		get { return _clipTopRight; }
		set { _clipTopRight = value; }
	}

	/// <summary>Visible part of the sprite, in 0..1 of its width and height.</summary>
	public Rect ClipRect
	{
		get { return new Rect(_clipBottomLeft.x, _clipBottomLeft.y, _clipTopRight.x - _clipBottomLeft.x, _clipTopRight.y - _clipBottomLeft.y); }
		set { _clipBottomLeft = new Vector2(value.x, value.y); _clipTopRight = new Vector2(value.x + value.width, value.y + value.height); }
	}
}
