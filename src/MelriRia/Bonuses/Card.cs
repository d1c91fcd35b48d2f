/*
 * A slot-machine style bonus card. On Start it drops into the scene from 1000 units above after
 * flyDelay, and button clicks are forwarded as onCardTouch. Display spins through the sprites
 * list, then shows the prize sprite, amount text and a result sound before calling back.
 * displayReset flies the card off screen, restores its start visuals there and drops it back in.
 * The onAnimationEnd field is shared: Display's routine and each FlyDown completion call whatever
 * callback it holds at that moment.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace MelriRia.Bonuses
{
    public class Card : AbstractCard {

		public Action 			onAnimationEnd;
		public tk2dUIItem 		cardButton;
		public tk2dTextMesh 	cardText;
		public SpriteRenderer 	spriteRenderer;
		public string 			leverDownSpriteName;
		public string 			leverUpSpriteName;
		public Sprite 			startSprite;
		public GameObject		ElectricParticleSystem;
		public AudioClip		metal_impact;
		public AudioClip		spin_sound;
		public AudioClip		spin_win_sound;
		public AudioClip		spark_sound;
		public float		    flyDelay;

		void Start () {
			cardText.gameObject.SetActive(false);
			cardButton.OnClick += OnCardClick;
			// Reset runs before the drop so the card arrives with the start sprite, lever-up
			// button and no stored callback, and the landing only plays the impact sound.
			Reset();
			// FlyDown moves the card by a relative -1000 in local space, which cancels this
			// offset, so the two distances must stay equal.
			gameObject.transform.position += new Vector3(0, 1000, 0);
			FlyDown(flyDelay);
		}

		//==============================================================
		//================card click handling
		//===============================================================
		public override void OnCardClick() { //called when card is clicked
			// Event args are null; listeners identify the card through the sender.
			if (onCardTouch != null) onCardTouch(this, null);
		}
		//===============================================================
		//===============================================================

		//==============================================================
		//==============================================================
		public override void displayReset(Action onAnimationEnd){ 		// flies invisible and then flies down visible to the scene after reseting it (resetting the cards text and sprite)
			// Stored in the field so FlyDown's completion calls it once the card has landed again.
			this.onAnimationEnd = onAnimationEnd;
			// Marking the card revealed makes Display and Enable ignore it until Reset clears the
			// flag.
			wasRevealed = true;
			cardButton.enabled = false;
			// The card leaves after flyDelay, has its visuals reset while off screen, then starts
			// back down after one second.
			FlyUp(flyDelay, () => {
				FlyDown(1);
			});
		}
		//==============================================================
		//==============================================================

		//==============================================================
		//==============================================================
		private void FlyUp(Action onEnd) {		//card fly off the screen
			FlyUp (0, onEnd);
		}

		/// <summary>
		/// Moves the card 1000 units up relative to its local position over 0.5 seconds. On
		/// completion it restores the start sprite, the lever-up button and blank text before
		/// calling onEnd, which must not be null.
		/// </summary>
		private void FlyUp(float delay, Action onEnd) {	
			// the animation of flying up
			var flyOff = new GoTweenConfig();
			flyOff.setEaseType(GoEaseType.Linear);
			flyOff.delay = delay;
			var positionTweenProperty = new PositionTweenProperty(new Vector3(0, 1000, 0), isRelative: true, isLocal: true);
			flyOff.addTweenProperty(positionTweenProperty);
			// This later call replaces the Linear ease set above, so the move uses BackOut.
			flyOff.setEaseType(GoEaseType.BackOut);
			
			var flyDown = new GoTween(this.gameObject.transform, 0.5f, flyOff, complete: (tween) =>  {//card reset
				spriteRenderer.sprite = startSprite;	// reset its sprite
				Tools.replaceSprite(cardButton, leverUpSpriteName);  // reset its button
				cardText.text = string.Empty;			//	reset its text
				onEnd();
			});
			Go.addTween(flyDown);
		}
		//==============================================================
		//==============================================================

		//==============================================================
		//==============================================================
		private void FlyDown() {	// card moves in to the scene
			FlyDown(0);
		}

		/// <summary>
		/// Mirrors FlyUp with a -1000 move over 0.5 seconds after the given delay, then plays the
		/// impact clip.
		/// </summary>
		private void FlyDown(float flyDelay) {	
			var flyOff = new GoTweenConfig();
			flyOff.setEaseType(GoEaseType.Linear);
			flyOff.delay = flyDelay;
			var positionTweenProperty = new PositionTweenProperty(new Vector3(0, -1000, 0), isRelative: true, isLocal: true);
			flyOff.addTweenProperty(positionTweenProperty);
			flyOff.setEaseType(GoEaseType.BackOut);
			
			var flyDown = new GoTween(this.gameObject.transform, 0.5f, flyOff, complete: (tween) => 
			{
				SoundManager.sharedManager().playEffect(metal_impact);
				// The field is read when the tween completes, not when it starts, so the callback
				// stored last is the one that runs.
				if (onAnimationEnd != null) {
					onAnimationEnd();
				}
			});
			Go.addTween(flyDown);
		}
		//==============================================================
		//==============================================================

		//==============================================================
		//==============================================================
		public override void Display(TreasureData treasureData, Sprite sprite, Action onAnimationEnd) {	//card animation and display method when the player clicks a card
			// A card shows its result only once; later calls do nothing until Reset clears
			// wasRevealed.
			if (!wasRevealed) {
				this.onAnimationEnd = onAnimationEnd;
				wasRevealed = true;
				cardText.gameObject.SetActive(true);
				cardButton.enabled = false;

				var text = string.Empty;
				// A zero or negative amount shows no text; an amount of 50 shows "50".
				if (0 < treasureData.winAmount) {
					text = treasureData.winAmount.ToString();
				}

				WinSound winSound = WinSound.NONE;
				// AGAIN gives the spark effect and END stays silent. Any other type plays the win
				// sound, even with an amount of zero.
				if (treasureData.type == TreasureType.AGAIN) {	//check the data for the apropriate sounds and text or winnings
					winSound = WinSound.SPARK;
				} else if (treasureData.type != TreasureType.END) {
					winSound = WinSound.WIN;
				}

				// Runs as a coroutine so the spin frames can be spaced with WaitForSeconds.
				StartCoroutine(DisplayRoutine(
					text: text,
					sprite: sprite,
					winSound: winSound
				));
			}	
		}

		private enum WinSound {
			NONE, SPARK, WIN
		}

		//==============================================================
		//==============================================================
		private System.Collections.IEnumerator DisplayRoutine(string text, Sprite sprite, WinSound winSound) {	//implements the animations - the sprite spinning is a sprite sheet animation with multiple frames and from a distance is very simple to see the spin
			// Shows ten frames 0.2 seconds apart, about two seconds in all. The index is advanced
			// before use and wraps at the list's end, so four sprites give indices
			// 1,2,3,0,1,2,3,0,1,2. sprites must hold at least one entry.
			cardText.text = string.Empty;
			SoundManager.sharedManager().playEffect(spin_sound);
			Tools.replaceSprite(cardButton, leverDownSpriteName);
			spriteRenderer.gameObject.SetActive(true);
			int updates = 10;
			int spritesIndex = 0;
			for (int i = 0;i < updates;i++) {
				spritesIndex++;
				if (sprites.Count <= spritesIndex)
					spritesIndex = 0;
				spriteRenderer.sprite = sprites[spritesIndex];
				yield return new WaitForSeconds(0.2f);
			}
			// The prize sprite replaces the last spin frame.
			spriteRenderer.sprite = sprite;
			cardText.text = text;

			if (winSound == WinSound.SPARK) {	//if the winnings are worth an electric sound ( bonus are) - then play it
				SoundManager.sharedManager().playEffect(spark_sound);
				// The electric effect stays active until Reset turns it off.
				ElectricParticleSystem.SetActive(true);
			} else if (winSound == WinSound.WIN) {	//else normal win sounds
				SoundManager.sharedManager().playEffect(spin_win_sound);
			}

			// Runs after the final frame and sound, using the same field that FlyDown reads.
			if (onAnimationEnd != null) {	
				onAnimationEnd();
			}
		}
		//==============================================================
		//==============================================================

		//==============================================================
		//==============================================================
		public override void Disable() {	// disable it
			// wasRevealed is left unchanged, so Enable can reactivate a card that was never
			// revealed.
			cardButton.enabled = false;
		}
		//==============================================================
		//==============================================================

		//==============================================================
		//==============================================================
		public override void Enable() {	//enable it - for future bonus implementation
			// A revealed card keeps its button off until Reset.
			if (!wasRevealed) {
				cardButton.enabled = true;
			}
		}
		//==============================================================
		//==============================================================

		//==============================================================
		//==============================================================
		public override void Reset() {	//reset it - to its original state for future bonus implementation
			// Restores the start sprite, lever-up button, blank hidden text and clickable state.
			// Start calls this, so every referenced object must be assigned before the card
			// starts.
			ElectricParticleSystem.SetActive(false);
			spriteRenderer.sprite = startSprite;
			Tools.replaceSprite(cardButton, leverUpSpriteName);
			cardText.text = string.Empty;
			// Clearing the callback keeps a later landing from firing a stale callback.
			onAnimationEnd = null;
			wasRevealed = false;
			cardText.gameObject.SetActive(false);
			cardButton.enabled = true;
		}
		//==============================================================
		//==============================================================

		void Update () {
	
		}
	}
}
