/*
 * Turns timeline callbacks into events that other code subscribes to, and plays the reels hit
 * sound. It also owns the scene skybox: it sets the skybox on Awake and clears it on destroy.
 */
using UnityEngine;

namespace MelriRia
{
    public class FortuneFrenzyAnimationController : MonoBehaviour
    {
        public System.Action OnBonusWheelIntroEnd;
        public System.Action OnBonusWheelReelsReturn;
        public System.Action OnMoneyDispenserInrto;
        public System.Action OnMachineIntro;

        [SerializeField] private AudioClip m_ReelsHitSound;
        [SerializeField] private Material m_SkyBoxMaterial;

        private void Awake()
        {
            // The skybox is scene-wide, so this component's lifetime controls what every camera
            // shows as the sky.
            RenderSettings.skybox = m_SkyBoxMaterial;
        }

        /// <summary>
        /// Each on… method invokes its matching action only when a subscriber exists, so a call
        /// with no listeners does nothing.
        /// </summary>
        public void onBonusWheelIntroFinished()
        {
            if (OnBonusWheelIntroEnd != null)
            {
                OnBonusWheelIntroEnd();
            }
        }

        public void onBonusWheelReelsReturn()
        {
            if (OnBonusWheelReelsReturn != null)
            {
                OnBonusWheelReelsReturn();
            }
        }

        public void onMoneyDispenserIntro()
        {
            if (OnMoneyDispenserInrto != null)
            {
                OnMoneyDispenserInrto();
            }
        }

        public void onMachineIntro()
        {
            if (OnMachineIntro != null)
            {
                OnMachineIntro();
            }
        }

        public void PlayHitSound()
        {
            // A missing clip skips playback silently.
            if (m_ReelsHitSound != null)
            {
                SoundManager.sharedManager().playEffect(m_ReelsHitSound, null);
            }
        }

        private void OnDestroy()
        {
            // Clearing it leaves the scene with no skybox, not with the one that was active before
            // Awake.
            RenderSettings.skybox = null;
        }
    }
}
