/*
 * Plays a clip from its array, chosen by index, through the shared sound manager.
 */
using UnityEngine;
namespace MelriRia
{
	public class AnimatorSoundHolder : MonoBehaviour
	{
		public AudioClip[] m_Clips;

		public void playClip(int index)
		{
			SoundManager.sharedManager().playEffect(m_Clips[index], null);
		}
	}
}
