/*
 * Draws prize labels on the wheel and spins it to a slot chosen elsewhere. SpinWheel runs two
 * tweens in sequence: a long eased spin of several full turns that lands near the target slot,
 * then a half-second settle that turns back by a random amount. After the settle it plays the stop
 * sound, stops the looped sounds and fires the callback 1.5 s later. SetupWheel must run first so
 * m_StopIndex is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using TMPro;

namespace MelriRia
{
	public class PandaDailyBonusWheelDisplayer : MonoBehaviour 
	{
		public float RANDOM_OFFSET = 2;
		public float SPIN_ANIMTION_DURATION = 5;
		public int m_NumOfSpins = 5;
		
		[SerializeField]
		private GameObject m_WheelGameObject;
		
		public GameObject[] m_prizesTextGameObject;

		public AudioClip m_SpinSound;
		public AudioClip m_WheelSound;
		public AudioClip m_SpinStopSound;

		private AudioSource m_spinSoundAudioSourceLooped;
		private AudioSource m_wheelSpinTickSound;

		private int m_StopIndex;

		[SerializeField]
		private Color m_KAmountColor = Color.blue;
		[SerializeField]
		private Color m_MAmountColor = Color.yellow;
				
		/// <summary>
		/// Needs at least as many label objects as prize values. Values of 1,000,000 or more get
		/// the M color, values of 1,000 or more the K color, and smaller values keep their existing
		/// color.
		/// </summary>
		public void SetupWheel(long[] prizeValues, int prizeIndex)
		{
			m_StopIndex = prizeIndex;
			
			for(int i=0; i< prizeValues.Length; i++)
			{
				TextMeshPro textMesh = m_prizesTextGameObject[i].GetComponent(typeof(TextMeshPro)) as TextMeshPro;
				textMesh.text = prizeValues[i].convetToThreeDigitWithEnding();

				if(prizeValues[i] >= 1000000)
					textMesh.color = m_MAmountColor;
				else if(prizeValues[i] >= 1000)
					textMesh.color = m_KAmountColor;
			}
		}
		
		public void SpinWheel(Action onAnimationComplete)
		{
			// play spin tween + sound 
			// play final tween + sound

			if(m_SpinSound != null)
				m_spinSoundAudioSourceLooped = SoundManager.sharedManager().PlayEffectLooped(m_SpinSound);

			float randomOffset = UnityEngine.Random.Range(-RANDOM_OFFSET, RANDOM_OFFSET);

			// Each slot index adds 45 degrees. With 5 spins and stop index 3, the target is -1800
			// + 135 + offset - 20, which is -1685 give or take 2.
			float targetZRotation = -360*m_NumOfSpins + m_StopIndex*45 + randomOffset - 20;
			GoTween spinTween = m_WheelGameObject.transform.localRotationTo(SPIN_ANIMTION_DURATION, new Vector3(0, 0, targetZRotation), true);
			spinTween.easeType = GoEaseType.QuadInOut;

			// A second offset between 0 and RANDOM_OFFSET, captured by the completion closure for
			// the settle tween.
			randomOffset = UnityEngine.Random.Range(0, RANDOM_OFFSET);;

			m_wheelSpinTickSound = SoundManager.sharedManager().PlayEffectLooped(m_WheelSound);
			
			spinTween.setOnCompleteHandler((t) =>
			                               {

				// Starts from the angle where the spin ended and turns back by the second offset.
				float endZRotation = m_WheelGameObject.transform.rotation.eulerAngles.z;
				GoTween stopTween = m_WheelGameObject.transform.localRotationTo(0.5f, new Vector3(0, 0, endZRotation - randomOffset), false);
				stopTween.easeType = GoEaseType.QuadOut;

				stopTween.setOnCompleteHandler((tween) =>
				{
					SoundManager.sharedManager().playEffect(m_SpinStopSound);
					stopSpinSoundEffectIfPlayed();
					if(onAnimationComplete != null)
						StartCoroutine(spinEndAnimation(onAnimationComplete));
				});

				Go.addTween(stopTween);
			});
			
			Go.addTween(spinTween);
			
		}

		/// <summary>
		/// Public, so callers can also stop both loops early; each loop is stopped only if it was
		/// started.
		/// </summary>
		public void stopSpinSoundEffectIfPlayed()
		{
			if(m_spinSoundAudioSourceLooped != null)
				SoundManager.sharedManager().StopEffectLooped(m_spinSoundAudioSourceLooped);

			if(m_wheelSpinTickSound != null)
				SoundManager.sharedManager().StopEffectLooped(m_wheelSpinTickSound);
		}

		IEnumerator spinEndAnimation(Action onAnimationComplete)
		{
			yield return new WaitForSeconds(1.5f);
			
			if(onAnimationComplete != null)
				onAnimationComplete();
		}
	}
}
