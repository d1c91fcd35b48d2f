/*
 * Giant version of Balloon: it is always pushed upward on start, gets a random off-centre shove
 * only when its collider is enabled, and always shows the opaque sprite. Pop acts only for the
 * Opaque color, moving child balloons out before the clip plays so they remain when the giant is
 * destroyed on clip completion.
 */
using UnityEngine;
using System;

public class GiantBalloon : MonoBehaviour {

	private const string SKY_COLLIDER_BOX = "BalloonBonusSkyCollider";
	
	public Action <GiantBalloon> onGiantBalloonPress;
	public Action <GiantBalloon> onGiantBalloonCollided;
	
	public tk2dSprite GiantBalloonSprite;
	public CircleCollider2D GiantBalloonCollider;
	
	Rigidbody2D GiantBalloonBody;
	public GiantBalloonColorType GiantBalloonColor;
	
	public tk2dTextMesh scoreText;
	public bool hasGiantBalloonBeenPressed;
	private tk2dSpriteAnimator GiantBalloonAnimator;
	bool Popping;
	
	void Start () {
		GiantBalloonBody = GetComponent<Rigidbody2D>();
		GiantBalloonAnimator = GetComponent<tk2dSpriteAnimator> ();
		hasGiantBalloonBeenPressed = false;

		Vector2 force = new Vector2 (0, 10);
		GiantBalloonBody.AddForce(force * 1000);

		if (GiantBalloonCollider.enabled == true) {
			Vector2 vec = new Vector2 (UnityEngine.Random.Range (0, 10), UnityEngine.Random.Range (0, 10));
			Vector2 position = new Vector2 (UnityEngine.Random.Range (0, this.gameObject.GetComponent<Renderer> ().bounds.size.x), UnityEngine.Random.Range (0, this.gameObject.GetComponent<Renderer> ().bounds.size.y));
			GiantBalloonBody.AddForceAtPosition (vec * 3 * UnityEngine.Random.Range (-4, 4), position);
		}

		// The sprite ignores GiantBalloonColor; only Pop reads it.
		GiantBalloonSprite.SetSprite("OpaqueBalloon");
	}

	public void PressGiantBalloon()
	{
		if(onGiantBalloonPress != null && !hasGiantBalloonBeenPressed)
		{
			hasGiantBalloonBeenPressed = true;
			onGiantBalloonPress(this);
		}
	}
	public void Pop()
	{
		GiantBalloonAnimator.AnimationCompleted += delegate(tk2dSpriteAnimator caller, tk2dSpriteAnimationClip clip ) {
			gameObject.SetActive(false);
			Destroy(gameObject);
		};
		
		switch(this.GiantBalloonColor){
		case GiantBalloonColorType.Opaque:
			// GetComponentsInChildren reads this object and its children.
			Balloon[] bals = GetComponentsInChildren<Balloon>();
			foreach(Balloon balloon in bals)
				balloon.transform.parent = this.transform.parent;
			GiantBalloonAnimator.Play("GrayScaleAnimation");
			// Enlarges the sprite to 1.4 on x and y as it pops.
			GiantBalloonSprite.scale = new Vector3(1.4f, 1.4f, 0);
			break;
		default :
			break;
		}
	}
	
	void OnCollisionEnter2D(Collision2D collision) {
		
		// Same sky collision rule as Balloon: notify first, then hide and destroy.
		if (collision.gameObject.tag == SKY_COLLIDER_BOX)
		{
			if(onGiantBalloonCollided != null)
			{
				onGiantBalloonCollided(this);
			}
			
			gameObject.SetActive(false);
			Destroy(gameObject);
		}
	}
}
