/*
 * Runs a number reel reveal as a coroutine plus GoKit tween callbacks: a random spin sound plays,
 * abe drops away and hands over to a blurred reel, and after two seconds the number reel slides to
 * the result. Completion is reported through onComplete, not by the coroutine ending, because the
 * coroutine returns right after scheduling the final tween. With specialEffect, an explosion and a
 * scale pulse come before that callback.
 */
using System;
using System.Collections;
using MelriRia;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class StampItSymbolReelController : MonoBehaviour, ISymbolReelController
	{
		private System.Action _onComplete;
		public List<AudioClip> spinSounds;

		public GameObject numberReel;
		public GameObject blurredNumberReel;
		public GameObject abe;
		public float numberDiff = 100;
		public ParticleSystem explosion;

		#region ISymbolReelController implementation
		public IEnumerator DisplayNumberAnimation (int result, bool specialEffect)
		{
			// The int overload excludes the upper bound, so any clip in spinSounds can be picked;
			// an empty list gives no valid index.
			int selectedSpinSoundIndex = UnityEngine.Random.Range (0, spinSounds.Count);
			SoundManager.sharedManager ().playEffectFromClip (spinSounds [selectedSpinSoundIndex]);

			GoTweenCollectionConfig blurConfig = new GoTweenCollectionConfig ();
			blurConfig.iterations = 1;
			blurConfig.loopType = GoLoopType.RestartFromBeginning;
			GoTweenChain blurredMoveChain = new GoTweenChain (blurConfig);
			// The target is fixed now, ten steps of numberDiff below the blurred reel's current
			// position.
			blurredMoveChain.append (blurredNumberReel.transform.localPositionTo (2.1f, new Vector3 (blurredNumberReel.transform.localPosition.x,
			                                                                                        blurredNumberReel.transform.localPosition.y - (10 * numberDiff), blurredNumberReel.transform.localPosition.z)));

			blurredMoveChain.setOnCompleteHandler ((tween2) => {
				blurredNumberReel.SetActive(false);
			});

			GoTweenChain finaleChain = new GoTweenChain ();
			finaleChain.append (this.transform.scaleTo (0.2f, new Vector3 (1.4f, 1.4f, 1)));
			finaleChain.append (this.transform.scaleTo (0.2f, Vector3.one));

			finaleChain.setOnCompleteHandler ((tween2) => {
				if (_onComplete != null)
					_onComplete ();
			});

			// Its completion hides abe, shows the blurred reel and starts blurredMoveChain, which
			// hides that reel again when done.
			GoTween abeMove = abe.transform.localPositionTo (0.3f, new Vector3 (abe.transform.localPosition.x,
			                                                                    abe.transform.localPosition.y - (1 * numberDiff), abe.transform.localPosition.z));
			abeMove.easeType = GoEaseType.BackIn;

			abeMove.setOnCompleteHandler ((tween) => {
				abe.SetActive(false);
				blurredNumberReel.SetActive(true);
				blurredMoveChain.play();
			});

			yield return new WaitForSeconds (2.0f);

			// Each result step is one numberDiff: result 7 with numberDiff 100 moves the reel down
			// 700 units over 2 seconds.
			GoTween reelMove = numberReel.transform.localPositionTo (2.0f, new Vector3 (numberReel.transform.localPosition.x,
			                                                                            numberReel.transform.localPosition.y - (result * numberDiff), numberReel.transform.localPosition.z));
			reelMove.easeType = GoEaseType.CubicOut;

			reelMove.setOnBeginHandler ((tween) => {
				numberReel.SetActive (true);
			});

			reelMove.setOnCompleteHandler ((tween3) => {
				if (specialEffect)
				{
					ParticleSystem newExplosion = (ParticleSystem)Instantiate(explosion);
					newExplosion.transform.SetParent(this.transform);
					// The explosion is parented here at local x and y zero, with z one less than
					// this object's local z.
					newExplosion.transform.localPosition = new Vector3(0, 0, this.transform.localPosition.z-1);
					finaleChain.play ();
				}
				else
				{
					if (_onComplete != null)
						_onComplete ();
				}
			});
		}

		public Action onComplete {
			get {
				return this._onComplete;
			}
			set {
				_onComplete = value;
			}
		}
		#endregion
	}
}
