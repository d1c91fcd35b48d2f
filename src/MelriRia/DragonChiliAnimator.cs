/*
 * Stages the dragon visuals for the chili feature with GoKit tweens: baby dragons eat chilis in
 * the base game, and a big dragon rises for free spins and eats them all at once.
 * PlayBigDragonEntrence and PlayBigDragonExit move the dragons by relative offsets of 250 units,
 * so calls must alternate or the dragons drift. Both fire methods report completion after a fixed
 * three-second wait, not when the flame effects end.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace MelriRia
{
	public class DragonChiliAnimator : MonoBehaviour
	{
		/// <summary>
		/// Pairs a baby dragon index, which is a reel index, with the chili symbol that dragon
		/// eats.
		/// </summary>
		public class DragonChiliAnimatorData
		{
			public DragonChiliAnimatorData(int dragonIndex, Symbol chiliSymbol)
			{
				this.dragonIndex = dragonIndex;
				this.chiliSymbol = chiliSymbol;
			}

			public int dragonIndex { get; private set; }
			public Symbol chiliSymbol { get; private set; }
		}

		public GameObject reelsBackground;
		public GameObject warnningSign;
		private SpriteRenderer warnningSignSpriteRendere;
		public DragonChiliBabyDragon bigDragon;
		public List<DragonChiliBabyDragon> babyDragons =  new List<DragonChiliBabyDragon>();

		private void Awake()
		{
			warnningSignSpriteRendere = warnningSign.GetComponent<SpriteRenderer>();
			// Keeps the sign's colour but sets alpha to 0, so the sign starts invisible.
			warnningSignSpriteRendere.color = new Color(warnningSignSpriteRendere.color.r, warnningSignSpriteRendere.color.g, warnningSignSpriteRendere.color.b, 0);
		}
		
		/// <summary>
		/// Each entry drives babyDragons[dragonIndex] with its single chili, so every index must
		/// fall within babyDragons. Several entries run in parallel.
		/// </summary>
		public void DisplayBabyDragonFireAnimations(List<DragonChiliAnimatorData> babyDragonIndexes, Action onAnimationComplete)
		{
			foreach (DragonChiliAnimatorData data in babyDragonIndexes)
			{
				
				babyDragons[data.dragonIndex].ShootFlame(new List<Symbol>(){data.chiliSymbol});
			}

			StartCoroutine(waitAnimation(onAnimationComplete));
		}
		
		public void DisplayBigDragonFireAnimation(List<DragonChiliAnimatorData> babyDragonIndexes, Action onAnimationComplete)
		{
			List<Symbol> chiliSymbols = new List<Symbol>();

			foreach (DragonChiliAnimatorData data in babyDragonIndexes)
			{
				chiliSymbols.Add(data.chiliSymbol);
			}
			
			// The background shake starts only after a 2 second delay and lasts 1 second with a
			// (10,10) amplitude, while the flame starts at once.
			GoTweenChain warningPulsation = new GoTweenChain();

			GoTween shakeTween = reelsBackground.transform.shake(1, new Vector3(10, 10), GoShakeType.Position);
			
			warningPulsation.appendDelay(2f);
			warningPulsation.append(shakeTween);
			
			warningPulsation.play();
			
			bigDragon.ShootFlame(chiliSymbols);
			
			StartCoroutine(waitAnimation(onAnimationComplete));
		}
		
		IEnumerator waitAnimation(Action onWaitEnd)
		{
			yield return new WaitForSeconds(3);
			onWaitEnd();
		}
		
		public void PlayBigDragonEntrence(Action onComplete)
		{
			HideLittleDragons();
			
			// Baby dragons drop 250 over 1 second while the big dragon rises 250 over 3 seconds
			// under a 3 second background shake. onComplete runs when the rise ends.
			showBigDragon(new Action(() => {onComplete();}));
		}

		void showBigDragon(Action onComplete)
		{
			GoTween shakeTween = reelsBackground.transform.shake(3,new Vector3(20,20), GoShakeType.Position);
			GoTween dragonShowTween = bigDragon.transform.positionTo(3, new Vector3(0, 250,0), true);
			dragonShowTween.setOnCompleteHandler((tween) => onComplete());
		 }
		
		private void HideBigDragon(Action onComplete)
		{
			GoTween shakeTween = reelsBackground.transform.shake(3,new Vector3(20,20), GoShakeType.Position);
			GoTween dragonShowTween = bigDragon.transform.positionTo(3, new Vector3(0, -250, 0), true);
			dragonShowTween.setOnCompleteHandler((tween) => onComplete());
		}

		void HideLittleDragons()
		{
			foreach (DragonChiliBabyDragon babyDragon in babyDragons)
			{
				GoTween tween = babyDragon.transform.positionTo(1, new Vector3(0, -250, 0), true);
			}
		}

		void ShowLittleDragons()
		{
			foreach (DragonChiliBabyDragon babyDragon in babyDragons)
			{
				GoTween tween = babyDragon.transform.positionTo(1, new Vector3(0, 250,0), true);
			}
		}
		
		/// <summary>
		/// Reverses the entrance: the big dragon drops 250, and only after that do the baby dragons
		/// rise 250 and onComplete run.
		/// </summary>
		public void PlayBigDragonExit(Action onComplete)
		{
			HideBigDragon(() => {
				ShowLittleDragons();
				onComplete();
			});
		}
	}
}
