/*
 * Drives one balloon: on start it gets an upward push and a random off-centre shove, SetColorType
 * picks its sprite, PressBalloon reports a tap through onBalloonPress, Pop plays a tinted clip
 * whose end removes the object, and touching the sky collider reports through onBalloonCollided
 * and removes it at once. hasBalloonBeenPressed is the only guard against repeated press reports.
 */
using UnityEngine;
using System;

public class Balloon : MonoBehaviour {

	private const string SKY_COLLIDER_BOX = "BalloonBonusSkyCollider";

	public Action <Balloon> onBalloonPress;
	public Action <Balloon> onBalloonCollided;

	public tk2dSprite BalloonSprite;
	public CircleCollider2D BalloonCollider;

	Rigidbody2D BalloonBody;
	public BalloonColorType BalloonColor;

	public tk2dTextMesh scoreText;
	public bool hasBalloonBeenPressed;
	private tk2dSpriteAnimator BalloonAnimator;
	bool Popping;

	void Start () {
		BalloonBody = GetComponent<Rigidbody2D>();
		BalloonAnimator = GetComponent<tk2dSpriteAnimator> ();
		hasBalloonBeenPressed = false;

		// Only balloons with an enabled collider are launched; the upward force is (0, 10) * 1000
		// = (0, 10000).
		if (BalloonCollider.enabled == true) {
			Vector2 force = new Vector2 (0, 10);
			BalloonBody.AddForce(force * 1000);

			Vector2 vec = new Vector2 (UnityEngine.Random.Range (0, 10), UnityEngine.Random.Range (0, 10));
			Vector2 position = new Vector2 (UnityEngine.Random.Range (0, this.gameObject.GetComponent<Renderer> ().bounds.size.x), UnityEngine.Random.Range (0, this.gameObject.GetComponent<Renderer> ().bounds.size.y));
			// Integer Random.Range excludes its maximum, so vec components run 0 to 9 and the
			// multiplier -4 to 3; a multiplier of 0 gives no extra shove.
			BalloonBody.AddForceAtPosition (vec * 3 * UnityEngine.Random.Range (-4, 4), position);
		}

	}

	public void SetColorType(BalloonColorType ColorType){
	
		this.BalloonColor = ColorType;
		
		// Unknown values fall back to the bonus sprite.
		switch(this.BalloonColor){
		case BalloonColorType.Blue:
			this.BalloonSprite.SetSprite("BlueBalloon");
			break;
		case BalloonColorType.Green:
			this.BalloonSprite.SetSprite("GreenBalloon");
			break;
		case BalloonColorType.Red:
			this.BalloonSprite.SetSprite("RedBalloon");
			break;
		case BalloonColorType.Opaque:
			this.BalloonSprite.SetSprite("OpaqueBalloon");
			break;
		case BalloonColorType.Bonus:
			this.BalloonSprite.SetSprite("BonusBalloon");
			break;
		default :
			this.BalloonSprite.SetSprite("BonusBalloon");
			break;
		}

	}
	public void PressBalloon()
	{
		// A press with no listener is ignored without setting the flag, so a later press can still
		// report.
		if(onBalloonPress != null && !hasBalloonBeenPressed)
		{
			hasBalloonBeenPressed = true;
			onBalloonPress(this);
		}
	}
	public void Pop()
	{
		// The handler is attached before Play so the clip's completion hides and destroys the
		// balloon.
		BalloonAnimator.AnimationCompleted += delegate(tk2dSpriteAnimator caller, tk2dSpriteAnimationClip clip ) {
			
			gameObject.SetActive(false);
			Destroy(gameObject);
		};
		
		switch(this.BalloonColor){
		case BalloonColorType.Blue:
			BalloonAnimator.Play("GrayScaleAnimation");
			BalloonSprite.color = new Color(23/255f,101/255f,255/255f);
			break;
		case BalloonColorType.Green:
			BalloonAnimator.Play("GrayScaleAnimation");
			BalloonSprite.color = new Color(0/255f,255/255f,86/255f);
			break;
		case BalloonColorType.Red:
			BalloonAnimator.Play("GrayScaleAnimation");
			BalloonSprite.color = new Color(255/255f, 23/255f, 23/255f);
			break;
		case BalloonColorType.Opaque:
			break;
		case BalloonColorType.Bonus:
			BalloonAnimator.Play("GrayScaleAnimation");
			BalloonSprite.color = new Color(241/255f, 255/255f, 0/255f);
			break;
		default :
			break;
		}
	}

	void OnCollisionEnter2D(Collision2D collision) {

		if (collision.gameObject.tag == SKY_COLLIDER_BOX)
		{
			if(onBalloonCollided != null)
			{
				onBalloonCollided(this);
			}

			gameObject.SetActive(false);
			Destroy(gameObject);
		}
	}
}
