/*
 * A coffin-style bonus card whose door sprite covers the prize. Display places the prize sprite
 * and amount under the door, then lifts the door 300 units while shaking it. When the lift ends it
 * plays a result sound and calls back. displayReset lowers a raised door with closing sound and
 * hit particles, then snaps it to the position recorded in Start. Clicks are forwarded as
 * onCardTouch, and the revealed flag blocks repeat reveals until Reset.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace MelriRia.Bonuses
{
    public class EgyptCard : AbstractCard {

		public System.Action 	onAnimationEnd;
		public tk2dUIItem 		cardButton;
		public tk2dTextMesh 	cardText;
		public SpriteRenderer	spriteRenderer;
		public GameObject 		doorSprite;
		public ParticleSystem 	hitParticles;
		public ParticleSystem	againParticles;
		public AudioClip 		coffinOpenSound;
		public AudioClip		coffinCloseSound;
		public AudioClip		againSound;
		public AudioClip		winSound;

		/// <summary>
		/// Captured in Start before any tween so displayReset can tell whether the door has moved
		/// and restore it exactly.
		/// </summary>
		private Vector3 doorSpriteStartPosition;

		void Start () {
			cardButton.OnClick += OnCardClick;
			doorSpriteStartPosition = doorSprite.transform.localPosition;
			Reset();
		}

		//==============================================================
		//================card click handling
		//===============================================================
		public override void OnCardClick() {
			if (onCardTouch != null) onCardTouch(this, null);
		}
		//===============================================================
		//===============================================================

		//==============================================================
		//==============================================================
		public override void displayReset(System.Action onAnimationEnd) {
			// Inside this method the parameter shadows the field, so the calls below use the
			// argument directly; it must not be null.
			this.onAnimationEnd = onAnimationEnd;
			cardButton.enabled = false;
			wasRevealed = true;

			// A door still at rest calls back at once; a lifted door is lowered first.
			if (doorSprite.transform.localPosition != doorSpriteStartPosition) {
				lowerDoor(() => {
					// Snapping to the recorded spot removes any sideways offset left by the shake,
					// since lowering only moves the door vertically.
					doorSprite.transform.localPosition = doorSpriteStartPosition;
                    onAnimationEnd();
				});
			} else {
                onAnimationEnd();
			}
		}
		//==============================================================
		//==============================================================

		//==============================================================
		//==============================================================
		public override void Display(TreasureData treasureData, Sprite sprite, System.Action onAnimationEnd) {
			// Ignored once revealed, until Reset clears the flag.
			if (!wasRevealed) {
				this.onAnimationEnd = onAnimationEnd;
				wasRevealed = true;
				cardButton.enabled = false;

				var text = string.Empty;
				DisplaySound displaySound = DisplaySound.NONE;
				// Cleared before the branch so only an AGAIN result without a win shows these
				// particles.
				againParticles.gameObject.SetActive(false);
				// A positive amount takes priority over the type: an amount of 20 with type AGAIN
				// shows "20", plays the win sound and shows no again particles.
				if (0 < treasureData.winAmount) {
					text = treasureData.winAmount.ToString();
					displaySound = DisplaySound.WIN;
				} else if (treasureData.type == TreasureType.AGAIN) {
					displaySound = DisplaySound.AGAIN;
					againParticles.gameObject.SetActive(true);
				}

				StartCoroutine(DisplayRoutine(
					text: text,
					sprite: sprite,
					sound: displaySound
				));
			}
		}

		private enum DisplaySound {
			WIN, AGAIN, NONE
		}
		//==============================================================
		//==============================================================

		//==============================================================
		//==============================================================
		private IEnumerator DisplayRoutine(string text, Sprite sprite, DisplaySound sound)
		{
			// The prize is set before the lift so it shows as the door rises.
			spriteRenderer.gameObject.SetActive(true);
			spriteRenderer.sprite = sprite;
			cardText.text = text;
			
			// The result sound plays only once the door is fully up.
			liftDoor(() => {
				if (sound == DisplaySound.WIN) {
					SoundManager.sharedManager().playEffect(winSound);
				} else if (sound == DisplaySound.AGAIN) {
					SoundManager.sharedManager().playEffect(againSound);
				}
				// This reads the field stored by Display at the moment the lift finishes.
				onAnimationEnd();
			});
			// The animation runs on tweens, so the routine ends after a single frame.
			yield return null;

		}
		//==============================================================
		//==============================================================

		//==============================================================
		//==============================================================
		public override void Disable() {
			cardButton.enabled = false;
		}
		//==============================================================
		//==============================================================

		//==============================================================
		//==============================================================
		public override void Enable() {
			if (!wasRevealed) {
				cardButton.enabled = true;
			}
		}
		//==============================================================
		//==============================================================

		//==============================================================
		//==============================================================
		public override void Reset() {
			// Only the callback, the flag and the button are reset; the door stays where it is
			// until displayReset lowers it.
			onAnimationEnd = null;
			wasRevealed = false;
			cardButton.enabled = true;
		}
		//==============================================================
		//==============================================================

		void Update () {
		
		}

		/// <summary>
		/// Plays the opening clip during the move, waits 0.5 seconds, then moves the door 300 units
		/// down over one second with a BackOut ease. On completion it stops the clip, plays the
		/// closing sound and hit particles, and hides the again particles before calling
		/// animationEnd.
		/// </summary>
		private void lowerDoor(System.Action animationEnd) {
			AudioSource effectSource = SoundManager.sharedManager().playEffectFromClip(coffinOpenSound);
			var lowerTween = new GoTweenConfig(); // how 
			lowerTween.setEaseType(GoEaseType.Linear); 	// animation speed
			lowerTween.delay = 0.5f;								// time before animation
			var positionTweenProperty = new PositionTweenProperty(new Vector3(0, -300, 0), isRelative: true, isLocal: true);//where - configuration for flingDown animation		
			lowerTween.addTweenProperty(positionTweenProperty);
			lowerTween.setEaseType(GoEaseType.BackOut);// end of go easing type = calling the speed of the end of the easing
			
			var flyDown = new GoTween(doorSprite.transform, 1f, lowerTween, complete: (tween) => {
				againParticles.gameObject.SetActive(false);
				SoundManager.sharedManager().StopEffect (effectSource);
				SoundManager.sharedManager().playEffect(coffinCloseSound);
				hitParticles.Play();
				animationEnd();
			});
			Go.addTween(flyDown);
		}

		/// <summary>
		/// Over 2.5 seconds, moves the door sideways at 50 units per second, reversing every 0.1
		/// seconds. The timer starts at half a leg, so the first rightward leg lasts about 0.05
		/// seconds (about 2.5 units), keeping the swing centred on the start x. The frame that
		/// flips direction does not move the door.
		/// </summary>
		private IEnumerator shakeDoorRoutine() {
			float max_duration = 2.5f;
			float max_sideways_duration = 0.1f;
			float sideways_duration = max_sideways_duration / 2;
			float duration = 0;
			float xShakeOffset = 50.0f;
			
            while (duration < max_duration) {            
				duration += Time.deltaTime;
			    sideways_duration += Time.deltaTime;
			    if (sideways_duration < max_sideways_duration) {
			        doorSprite.transform.localPosition += new Vector3(xShakeOffset * Time.deltaTime, 0.0f, 0.0f);
			    } else {
			        sideways_duration = 0;
			        xShakeOffset *= -1;
			    }           
				yield return null;
			}
		}

		/// <summary>
		/// Waits 0.2 seconds, then raises the door 300 units over three seconds with a BackIn ease,
		/// stopping the opening clip at the end. The shake starts immediately without that delay
		/// and stops after 2.5 seconds, before the lift ends.
		/// </summary>
		private void liftDoor(System.Action animationEnd) {
			AudioSource effectSource = SoundManager.sharedManager().playEffectFromClip(coffinOpenSound);
			var lowerTween = new GoTweenConfig(); // how 
			lowerTween.setEaseType(GoEaseType.Linear); 	// animation speed
			lowerTween.delay = 0.2f;								// time before animation
			var positionTweenProperty = new PositionTweenProperty(new Vector3(0, 300, 0), isRelative: true, isLocal: true);//where - configuration for the lift animation		
			lowerTween.addTweenProperty(positionTweenProperty);
			// This later call replaces the Linear ease set above.
			lowerTween.setEaseType(GoEaseType.BackIn);// end of go easing type = calling the speed of the end of the easing
				
			var flyDown = new GoTween(doorSprite.transform, 3f, lowerTween, complete: (tween) => {
				SoundManager.sharedManager().StopEffect (effectSource);
				animationEnd();
			});
			Go.addTween(flyDown);
			StartCoroutine(shakeDoorRoutine());
		}
	}
}
