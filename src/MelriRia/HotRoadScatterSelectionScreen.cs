/*
 * Runs a single-pick car selection. Construct reads the free spin amounts from the win and starts
 * the music, the screen's slide-in starts the title animation, and only after that are the cars'
 * click events wired to onCarSelected. The first click unwires every car, so only one pick is
 * taken; the chosen car then reveals the real additional spins while the other cars race with
 * random decoy numbers. When the chosen car's race ends, a summary screen is spawned, and either
 * of its buttons closes this screen and runs the stored completion action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia {

    /// <summary>
    /// Runs the Hot Road scatter experience where a car is picked for additional free spins,
    /// and then shows the free spins summary.
    /// </summary>
    [RequireComponent(typeof(Screen))]
    public class HotRoadScatterSelectionScreen : MonoBehaviour, IScatterWinScreen {

        [SerializeField]
        private HotRoadRacingCar[] m_RacingCars;

        private Action m_onComplete;

        private Screen m_Screen;

        private string resourceRequestTag;

        [SerializeField]
        private Animator m_TitleAnimator;

        [SerializeField]
        private GameObject m_SummaryScreenPrefab;

        private int m_AdditionalFreeSpinsWon;

        private int m_BaseFreeSpins;

        [SerializeField]
        private AudioClip m_TitleInSoundEffect;

        [SerializeField]
        private AudioClip m_CarSelectionSoundEffect;

        [SerializeField]
        private AudioClip m_BonusSoundEffect;

        [SerializeField]
        private AudioClip m_EngineSoundEffect;

        [SerializeField]
        private AudioClip m_WinSoundEffect;

        private AudioSource m_EngineLoop;

        public void Construct(MachineSettings machineSettings, IWin win, Action onComplete) {

            m_TitleAnimator.speed = 0.0f;

            SoundManager.sharedManager().crossInBackgroundMusic(m_BonusSoundEffect);
            // The looping engine source is kept so that endExperienceCoroutine can stop it.
            m_EngineLoop = SoundManager.sharedManager().PlayEffectLooped(m_EngineSoundEffect);

            // Takes the first Hot Road entry whose position is BEFORE_SCATTER_DISPLAY; the break
            // skips any later matches.
            var sideExperienceData = win.SideExperienceResultData.FindAll(x => x.type == SideExperienceDataType.HOT_ROAD_DATA);
            HotRoadExperienceResultData hotRoadData = null;
            if (sideExperienceData != null && sideExperienceData.Count > 0) {
                foreach (var item in sideExperienceData) {
                    var hotRoadDataExperience = item as HotRoadExperienceResultData;
                    if (hotRoadDataExperience.WinPosition == SideExperienceWinPosition.BEFORE_SCATTER_DISPLAY) {
                        hotRoadData = hotRoadDataExperience;
                        break;
                    }
                }
            }

            m_AdditionalFreeSpinsWon = hotRoadData.FreeSpinWon;
            m_BaseFreeSpins = hotRoadData.BaseFreeSpins;

            m_Screen = GetComponent<Screen>();
            m_onComplete = onComplete;

            // Each car's index equals its array slot, so the value it reports can index
            // m_RacingCars directly.
            for (int index = 0; index < m_RacingCars.Length; index++) {
                m_RacingCars[index].Setup(index);
            }

            m_Screen.onFinishSlideIn += screenOnFinishSlideIn;
        }

        private void screenOnFinishSlideIn() {
            StartCoroutine(playTitleInAnimation());
        }

        private void onCarSelected(int index) {

            // Unsubscribing every car first blocks a second pick while the selection animation
            // runs.
            for (int i = 0; i < m_RacingCars.Length; i++) {
                m_RacingCars[i].OnCarSelected -= onCarSelected;
            }

            StartCoroutine(playCarSelectionAnimation(index));
        }

        private IEnumerator playTitleInAnimation() {

            yield return new WaitForSeconds(0.15f);

            m_TitleAnimator.Play("HotRoadTitleAnimation");
            m_TitleAnimator.speed = 1.0f;

            SoundManager.sharedManager().playEffect(m_TitleInSoundEffect, null);

            // The cars stay unclickable until about 1.15 seconds after the slide-in, while the
            // title plays.
            yield return new WaitForSeconds(1.0f);

            for (int i = 0; i < m_RacingCars.Length; i++) {
                m_RacingCars[i].OnCarSelected += onCarSelected;
            }

        }

        private IEnumerator playCarSelectionAnimation(int index) {

            SoundManager.sharedManager().playEffect(m_CarSelectionSoundEffect, null);

            m_TitleAnimator.Play("HotRoadTitleOutAnimation");

            m_RacingCars[index].playSelectionAnimation(null);

            // The 1.7-second wait outlasts the car's 1.5-second selection callback delay before
            // the won spins appear.
            yield return new WaitForSeconds(1.7f);
            m_RacingCars[index].ShowFreeSpinsWonText(m_AdditionalFreeSpinsWon);
            // Only the chosen car's callback ends the experience, about 4.01 seconds after its
            // race is queued; the other cars pass null.
            m_RacingCars[index].playCarAnimation(0.01f, () => {
                StartCoroutine(endExperienceCoroutine());
            });

            for (int i = 0; i < m_RacingCars.Length; i++) {
                if (i != index) {
                    float wait = UnityEngine.Random.Range(0.1f, 0.7f);
                    m_RacingCars[i].playCarAnimation(wait, null);

                    int maxWinAmount = 10;
                    // Decoy amounts run from 1 to 9, because the integer Random.Range excludes
                    // maxWinAmount; they are shown at half alpha.
                    m_RacingCars[i].ShowFreeSpinsWonTextFaded(UnityEngine.Random.Range(1, maxWinAmount), 0.5f);
                }
            }
        }


        private IEnumerator endExperienceCoroutine() {

            SoundManager.sharedManager().StopEffectLooped(m_EngineLoop);

            SoundManager.sharedManager().playEffect(m_WinSoundEffect, null);

            yield return new WaitForSeconds(0.5f);

            SoundManager.sharedManager().crossInBackgroundMusic(null);

            GameObject summaryObject = GameObject.Instantiate(m_SummaryScreenPrefab);
            HotRoadScatterSummaryScreen summaryScreen = summaryObject.GetComponent<HotRoadScatterSummaryScreen>();
            // The total is the sum of the two amounts: 3 additional and 8 base show 11.
            summaryScreen.runSummary(m_AdditionalFreeSpinsWon, m_BaseFreeSpins, m_AdditionalFreeSpinsWon + m_BaseFreeSpins);

            summaryScreen.m_CollectButton.OnClick += endExperience;
            summaryScreen.m_OkButton.OnClick += endExperience;
        }

        private void endExperience() {
            m_Screen.Close(() => {
                SoundManager.sharedManager().crossInSpinSound();
                m_onComplete();
            });
        }

    }

}
