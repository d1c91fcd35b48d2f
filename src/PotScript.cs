/*
 * Controls a pot's visibility and which of four fill sprites it shows; it starts hidden.
 */
using UnityEngine;
using MelriRia;

public class PotScript : MonoBehaviour {

	// Use this for initialization
	void Awake()
	{
	}

	void Start()
	{
		SetVisible(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Toggles child renderers, the pot's own renderer and its BoxCollider2D together, so a hidden
	/// pot also has no active collider.
	/// </summary>
	public void SetVisible(bool visible)
	{
		var renderers = GetComponentsInChildren<Renderer> ();
		foreach (var renderer in renderers)
		{
			renderer.enabled = visible;
		}

		var topLevelRenderer = GetComponent<Renderer> ();
		topLevelRenderer.enabled = visible;

		var collider = GetComponent<BoxCollider2D> ();
		collider.enabled = visible;
	}

	public void SetFillLevel(int level)
	{
		// Levels 0 to 3 pick sprites pot0 to pot3; other values are logged and the current sprite
		// is kept.
		if (level < 0 || level > 3)
		{
			LogManager.sharedManager.Log(string.Format("Invalid level value. level={0}", level));
			return;
		}

		var sprite = GetComponent<tk2dSprite> ();
		sprite.SetSprite (string.Format ("pot{0}", level));
	}
}
