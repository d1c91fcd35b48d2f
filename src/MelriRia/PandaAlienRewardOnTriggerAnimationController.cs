/*
 * Runs the reward-on-trigger side experience with a ship that sits on the reels as a sticky wild.
 * The first trigger places the ship and completes at once. A later trigger flies the ship away and
 * opens the picking screen; after the pick, it shows either a respins popup or a ship win
 * animation before calling the caller's callback. init must be called with the machine first,
 * because the flight shakes its background. spaceShipIsSet and m_Reel carry state from one trigger
 * to the next.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MelriRia
{
    public class PandaAlienRewardOnTriggerAnimationController : MonoBehaviour, IRerwardOnTriggerAnimationController
    {
        [SerializeField]
        private GameObject pickingScreenPrefab;

        [SerializeField]
        private GameObject stickyWild;

        [SerializeField]
        private GameObject spaceShipFlyFBX;

        [SerializeField]
        private GameObject spaceShipWinFBX;

        [SerializeField]
        private GameObject m_RespinPopupPrefab;

        public AudioClip m_flyingEffect;
        public AudioClip m_SpaceShipWinSoundEffect;
        public AudioClip m_RespinsSpinSoundEffect;
        public AudioClip m_RespinPopUpSoundEffect;
        public AudioClip m_WonRespinsSound;
        public AudioClip m_WonSound;
        GameObject m_MachineBackground;
        private PandaAlienMiddleWild spaceShip;
        private Reel m_Reel;
        private AudioSource m_RespinsLoop;

        /// <summary>
        /// True while a placed ship waits for the next trigger. It is cleared when the ship is
        /// handed to the reel after a non-respin reward.
        /// </summary>
        private bool spaceShipIsSet;


        public void runRewardAnimation(ISideExperienceResultData sideExperienceResultData, Action onComplete)
        {
            RewardOnTriggerSideExperienceResultData resultData = (RewardOnTriggerSideExperienceResultData)sideExperienceResultData;
            // There are three cases. A first trigger with no ship places one, any later trigger
            // runs the flight, and a first trigger while a ship is already placed just completes.
            if (resultData.experienceTriggeredForFirstTime && !spaceShipIsSet)
            {
                SoundManager.sharedManager().playEffect(m_WonRespinsSound);
                SoundManager.sharedManager().crossInBackgroundMusic(m_RespinsSpinSoundEffect);
                spaceShip = Instantiate(stickyWild).GetComponent<PandaAlienMiddleWild>();
                spaceShip.transform.SetParent(transform);
                // The ship is set 4.22 further in z than the first result symbol, and that
                // symbol's reel is kept for later.
                spaceShip.transform.position = resultData.Symbols[0].Symbol.transform.position + new Vector3(0f, 0f, 4.22f);

                m_Reel = resultData.Symbols[0].Reel;
                // Placement needs no waiting, so the caller resumes before the flag is set.
                onComplete();
                spaceShipIsSet = true;
            }
            else if (!resultData.experienceTriggeredForFirstTime)
            {
                StartCoroutine(spaceShipAnimationCoroutine(resultData, onComplete));
            }
            else
            {
                onComplete();
            }


        }

        public void init(GameObject machine)
        {
            // Expects a child named "Background" on the machine; its object is what the flight
            // shakes.
            m_MachineBackground = machine.transform.FindChild("Background").gameObject;
        }

        private IEnumerator spaceShipAnimationCoroutine(RewardOnTriggerSideExperienceResultData resultData, Action i_onComplete)
        {
            SoundManager.sharedManager().StopSecondryBackgroundMusic();
            if (m_flyingEffect != null)
            {
                SoundManager.sharedManager().playEffect(m_flyingEffect);
            }
            // Waits for the ship's own fly-off, which ends by hiding its parent object.
            yield return StartCoroutine(spaceShip.playSpaceShipAnimation());


            GameObject spaceShipGameObject = Instantiate(spaceShipFlyFBX);

            yield return new WaitForSeconds(1.5f);

            m_MachineBackground.transform.shake(3f, new Vector3(0, 5, 0));

            yield return new WaitForSeconds(0.7f);

            // The picking screen calls this after the pick, once its screen is closed. It removes
            // the flying model and continues with the reward animation.
            Action onComplete = () => {
                Destroy(spaceShipGameObject);
                spaceShipWinAnimation(resultData, i_onComplete);
            };

            GameObject pickingScreenObj = Instantiate(pickingScreenPrefab);
            SoundManager.sharedManager().playEffect(m_WonSound);
            pickingScreenObj.transform.SetParent(transform, true);
            PandaAlienPickingScreen pickingScreen = pickingScreenObj.GetComponent<PandaAlienPickingScreen>();
            pickingScreen.SetupScreen(resultData.Reward, resultData.RewardAmount, onComplete);

            // For non-respin rewards, the ship object goes to the stored reel and the flag is
            // cleared, so the next first trigger places a new ship. For respins the ship stays
            // set.
            if (resultData.Reward.type != RewardOnTriggerSideExperience.RewardType.RESPINS)
            {
                m_Reel.addReelObject(spaceShip.transform.gameObject);
                spaceShipIsSet = false;
            }
            // Reset makes the ship visible again right away, while the picking screen is still up.
            spaceShip.Reset();

        }

        private void spaceShipWinAnimation(RewardOnTriggerSideExperienceResultData resultData, Action onComplete)
        {
            if (resultData.Reward.type == RewardOnTriggerSideExperience.RewardType.RESPINS)
            {
                StartCoroutine(displayRespinsRewardCoroutine(resultData, onComplete));
            }
            else
            {
                SoundManager.sharedManager().crossInSpinSound();
                StartCoroutine(playSpaceShipWinAnimation(onComplete));
            }
        }


        private IEnumerator playSpaceShipWinAnimation(Action onComplete)
        {
            SoundManager.sharedManager().playEffect(m_SpaceShipWinSoundEffect);

            GameObject winAnimation = Instantiate(spaceShipWinFBX);
            winAnimation.transform.SetParent(transform);

            // The caller resumes after 2 seconds. The win model stays 4 more seconds, 6 in all,
            // before it is destroyed.
            yield return new WaitForSeconds(2);
            onComplete();
            yield return new WaitForSeconds(4);
            Destroy(winAnimation);
        }

        private IEnumerator displayRespinsRewardCoroutine(RewardOnTriggerSideExperienceResultData resultData, Action onComplete)
        {
            SoundManager.sharedManager().playEffect(m_RespinPopUpSoundEffect);
            SoundManager.sharedManager().crossInBackgroundMusic(m_RespinsSpinSoundEffect);

            GameObject popup = Instantiate(m_RespinPopupPrefab);
            popup.transform.parent = transform;
            RespinPopup respinPopup = popup.GetComponent<RespinPopup>();

            // The popup's count is the reward's value, and it always uses the first-spin
            // animation.
            respinPopup.numOfSpinsLeft = resultData.Reward.Value;
            yield return StartCoroutine(respinPopup.runFirstSpinAnimation());

            yield return new WaitForSeconds(0.3f);

            Destroy(popup);
            onComplete();
        }


    }
}
