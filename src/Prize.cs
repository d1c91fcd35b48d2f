/*
 * Shows a prize: SetColorType picks the coin, diamond or lose sprite, Explode plays the bomb clip,
 * and ShowWin runs two half-second tweens, one floating a "+amount" label upward and one moving
 * the prize to the score label, each hiding its object when done.
 */
using UnityEngine;
using System;

public class Prize : MonoBehaviour {
	
	public tk2dSprite PrizeSprite;
	
	public PrizeColorType PrizeColor;
	
	public tk2dTextMesh scoreText;
	private tk2dSpriteAnimator PrizeAnimator;
	
	void Start () {
		PrizeAnimator = GetComponent<tk2dSpriteAnimator> ();
	}
	
	public void SetColorType(PrizeColorType ColorType){
		
		this.PrizeColor = ColorType;
		
		switch(this.PrizeColor){
		case PrizeColorType.Coin:
			this.PrizeSprite.SetSprite("Coin");
			break;
		case PrizeColorType.Diamond:
			this.PrizeSprite.SetSprite("Diamond");
			break;
		case PrizeColorType.Lose:
			this.PrizeSprite.SetSprite("Lose");
			break;
		default :
			// Unknown values fall back to the lose sprite.
			this.PrizeSprite.SetSprite("Lose");
			break;
		}
		
	}
	
	public void Explode()
	{
		// Looks up the animator here rather than relying on Start having run.
		this.GetComponent<tk2dSpriteAnimator> ().Play ("BombExplodeAnimation");
	}
	public void ShowWin(int amount, Vector3 positionOfScoreLabel)
	{
		this.scoreText.gameObject.SetActive(true);
		this.scoreText.text = "+" + amount;
		GoTweenConfig p = new GoTweenConfig ();
		p.setEaseType (GoEaseType.EaseOutCubic);
		// Relative, local end value: the label rises 50 units from where it starts.
		PositionTweenProperty tweenPositionScore = new PositionTweenProperty (new Vector3(0, 50, 0), true, true);
		p.addTweenProperty (tweenPositionScore);
		p.setEaseType (GoEaseType.Linear);
		GoTween tween = new GoTween (this.scoreText.transform, 0.5f, p, new Action<AbstractGoTween> ((t) => {
			this.scoreText.gameObject.SetActive(false);
		}));
		Go.addTween (tween);
		
		GoTweenConfig f = new GoTweenConfig ();
		f.setEaseType (GoEaseType.EaseOutCubic);
		// Absolute world end position, so the prize flies to the score label.
		PositionTweenProperty tweenPosition = new PositionTweenProperty (positionOfScoreLabel, false, false);
		f.addTweenProperty (tweenPosition);
		
		f.setEaseType (GoEaseType.EaseInCubic);
		tween = new GoTween (this.transform, 0.5f, f, new Action<AbstractGoTween> ((t) => {
			// The prize is only deactivated, not destroyed.
			this.gameObject.SetActive(false);
		}));
		Go.addTween (tween);
	}
}
