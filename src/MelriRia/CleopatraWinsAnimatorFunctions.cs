/*
 * Two public no-argument hooks: OnShowWinAmount forwards to the optional onShowWinAmount action,
 * and PlaySoundEffect plays m_SoundEffect through the shared SoundManager; each does nothing when
 * its target is null.
 */
using UnityEngine;

namespace MelriRia
{
    public class CleopatraWinsAnimatorFunctions : MonoBehaviour
    {
    	public System.Action onShowWinAmount = null;
        public AudioClip m_SoundEffect = null;
    	
    	public void OnShowWinAmount()
    	{
    		if (onShowWinAmount != null)
    		{
    			onShowWinAmount.Invoke();
    		}
    	}
        
        public void PlaySoundEffect()
        {
            if (m_SoundEffect != null)
            {
                SoundManager.sharedManager().playEffect(m_SoundEffect, null);
            }
        }
    }
}
