/*
 * Passes an animation's end to an optional OnAnimationEndAction callback and plays an optional
 * fireworks sound. Each method does nothing when its target is unset.
 */
using UnityEngine;

namespace MelriRia
{
	public class PandaLevelUpCloudsAnimatorFunctions : MonoBehaviour 
	{
		public System.Action OnAnimationEndAction;

		[SerializeField]
		private AudioClip fireWorksSoundEffect;
		
		public void OnAnimationEnd()
		{
			if(OnAnimationEndAction != null)
				OnAnimationEndAction();
		}

		public void PlaySoundEffect()
		{
			if(fireWorksSoundEffect != null)
				SoundManager.sharedManager().playEffect(fireWorksSoundEffect);
		}
	}
}
