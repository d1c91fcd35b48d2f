// Stand-in of 2D Toolkit's text mesh (the game's version, an ITextComponent): holds its text, colours and scale; nothing is drawn.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour, ITextComponent
{
	[SerializeField] string _text = "";
	[SerializeField] Color _color = Color.white;
	[SerializeField] Color _color2 = Color.white;
	[SerializeField] Vector3 _scale = Vector3.one;

	public string text
	{
		get { return _text; }
		set { _text = value; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	/// <summary>Second colour of the gradient.</summary>
	public Color color2
	{
		get { return _color2; }
		set { _color2 = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	/// <summary>Rebuilds the mesh in 2D Toolkit; here the values are already in place.</summary>
	public void Commit() { }

	/// <summary>Estimate with fixed glyphs of 20 x 30 units, centred, scaled.</summary>
	public Bounds GetEstimatedMeshBoundsForString(string str)
	{
		string[] lines = (str ?? "").Split('\n');
		int longest = 0;
		foreach (var l in lines) longest = Mathf.Max(longest, l.Length);
		return new Bounds(Vector3.zero, new Vector3(longest * 20f * Mathf.Abs(_scale.x), lines.Length * 30f * Mathf.Abs(_scale.y), 0f));
	}
}
