/*
 * Builds a deformable sprite at runtime from the rectangle's points plus a centre point, grows its
 * bounds to cover every point and builds the mesh once; each frame the centre point circles at
 * radius 0.3 and its colour ping-pongs from blue to red, with both changes flagged dirty.
 */
using UnityEngine;
using Telbevex.SpriteDeformerTools;

public class EXAMPLE_createSpriteDeformer : MonoBehaviour
{
	public Sprite sprite;
	public Material material;
	SpriteDeformerStatic mySprite;
	SpritePoint centerPoint;

	void Start()
	{
		mySprite = gameObject.AddComponent<SpriteDeformerStatic>();
		mySprite.sprite = sprite;
		mySprite.referenceMaterial = material;
		mySprite.SetRectanglePoints();

		centerPoint = new SpritePoint(0.5f, 0.5f);

		mySprite.AddPoint(centerPoint, false);

		Bounds bounds = mySprite.bounds;

		foreach(SpritePoint p in mySprite.points)
		{
			bounds.Encapsulate(mySprite.SpritePositionToLocal(p.spritePosition));
		}

		mySprite.bounds = bounds;

		mySprite.UpdateMeshImmediate();
	}

	void Update()
	{
		centerPoint.offset2d = new Vector2(Mathf.Cos(Time.time) * 0.3f, Mathf.Sin(Time.time) * 0.3f);
		mySprite.dirty_offset = true;

		float t = Mathf.PingPong(Time.time, 1);
		centerPoint.color = Color.Lerp(Color.blue, Color.red, t);
		mySprite.dirty_color = true;
	}
}
