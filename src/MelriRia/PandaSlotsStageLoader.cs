/*
 * Covers a stage change with one animation played both ways. LoadStage plays it forward to close,
 * then asks AppEnvironment to replace the stage, whose callback calls EndLoading. EndLoading plays
 * the animation backwards from its last frame to open, then destroys the loader and calls
 * onLoadingAnimationComplete. isAnimating makes EndLoading do nothing while an animation is
 * running.
 */
using System.Collections;
using UnityEngine;

namespace MelriRia{
	public class PandaSlotsStageLoader : MonoBehaviour, IStageLoader
	{
		public AudioClip openSound;
		public AudioClip closeSound;
		public AfterEffectAnimation stageLoaderAnimation;
		
		private bool isAnimating;

		public System.Action onLoadingAnimationComplete { get; set; }

		public void LoadStage(string stageName, StageOpenTriggerType openTriggerType)
		{
			isAnimating = true;
			AnimateClose(() => {
				isAnimating = false;
				AppEnvironment.instance.ReplaceStageAsync(stageName, openTriggerType, () => {
					EndLoading();
				});
			});
		}

		public void EndLoading()
		{
			if(!isAnimating) {
				isAnimating = true;
				StartCoroutine(EndLoadingRoutine());
			}
		}

		private IEnumerator EndLoadingRoutine()
		{
			// The open animation starts only after two end-of-frame waits.
			int framesToWait = 2;
			int i = 0;
			while(i < framesToWait) {
				yield return new WaitForEndOfFrame();
				i++;
			}			
			AnimateOpen(() => {
				isAnimating = false;
				Destroy(gameObject);
				
				if(onLoadingAnimationComplete != null) {
					onLoadingAnimationComplete();
				}
			});
		}
		
		private void AnimateOpen(System.Action onComplete)
		{
			SoundManager.sharedManager().playEffectAndDestroy(openSound);
			stageLoaderAnimation.PlayBackwards = true;
			stageLoaderAnimation.GoToAndPlay(stageLoaderAnimation.lastFrame);
			// The handler is assigned with "=", so each play replaces the previous completion
			// callback.
			stageLoaderAnimation.OnAnimationComplete = () => {
				onComplete();
			};
		}
		
		private void AnimateClose(System.Action onCloseAnimationComplete)
		{	
			SoundManager.sharedManager().playEffectAndDestroy(closeSound);
			stageLoaderAnimation.GoToAndPlay(0);
			stageLoaderAnimation.OnAnimationComplete = () => {
				onCloseAnimationComplete();
			};
		}		
	}
}
