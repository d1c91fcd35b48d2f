/*
 * Runs one pickable racing car: a click reports the car's index, the car's graphics shake without
 * end from Awake, and the play methods start animator clips with sound and call back later. The
 * owning screen gives the index through Setup and listens on OnCarSelected. The animator is frozen
 * at speed zero until a play method restarts it, and both play methods time their callbacks with
 * waitAndExecute.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MelriRia {

    public class HotRoadRacingCar : MonoBehaviour {

        [SerializeField]
        private SpriteRenderer m_CarGraphics;

        [SerializeField]
        private SpriteRenderer m_FreeSpinsWonGraphics;

        [SerializeField]
        private TMPro.TextMeshPro m_FreeSpinsWonText;

        [SerializeField]
        private AudioClip m_CarSoundEffect;


        /// <summary>
        /// Raised with m_Index on click; while it is null, clicks do nothing.
        /// </summary>
        public Action<int> OnCarSelected;

        private Animator m_CarAnimator;

        private tk2dUIItem m_CarButton;

        private int m_Index;

        private void Awake() {
            m_FreeSpinsWonGraphics.gameObject.SetActive(false);

            m_CarButton = gameObject.GetComponent<tk2dUIItem>();
            m_CarAnimator = gameObject.GetComponent<Animator>();

            m_CarButton.OnClick += onCarClicked;
            // Speed zero holds the animator still, so no clip advances until playCarAnimation or
            // playSelectionAnimation sets the speed back to 1.
            m_CarAnimator.speed = 0.0f;

            // Each car draws its own shake values between 0.1 and 2, so the cars tremble out of
            // step with one another.
            var randomTremor = UnityEngine.Random.Range(0.1f, 2.0f);
            var randomChangingTime = UnityEngine.Random.Range(0.1f, 2.0f);
            var randomTimeChangeRate = UnityEngine.Random.Range(0.1f, 2.0f);

            GoTweenConfig shakeConfig = new GoTweenConfig();
            var shakeProp = new ShakeTweenProperty(new Vector3(randomTremor, randomChangingTime), GoShakeType.Position, 1, true);
            shakeConfig.addTweenProperty(shakeProp);
            // Iterations of -1 with RestartFromBeginning keep the shake looping for as long as the
            // tween system runs it.
            shakeConfig.iterations = -1;
            shakeConfig.loopType = GoLoopType.RestartFromBeginning;
            Go.to(m_CarGraphics.transform, randomTimeChangeRate, shakeConfig);

        }

        public void Setup(int index) {
            m_Index = index;
        }

        private void onCarClicked() {
            if (OnCarSelected != null) {
                OnCarSelected(this.m_Index);
            }
        }

        /// <summary>
        /// The callback fires 4 seconds after the clip starts, so the total wait is startDelay plus
        /// 4; a startDelay of 0.3 gives 4.3 seconds.
        /// </summary>
        public void playCarAnimation(float startDelay, Action onComplete) {
            StartCoroutine(waitAndExecute(startDelay, () => {

                m_CarAnimator.Play("HotRoadCarStartAnimation");
                m_CarAnimator.speed = 1.0f;
                SoundManager.sharedManager().PlayEffect(m_CarSoundEffect, UnityEngine.Random.Range(0.5f, 1.5f));
                StartCoroutine(waitAndExecute(4.0f, onComplete));
            }));
        }

        public void playSelectionAnimation(Action onComplete) {
            SoundManager.sharedManager().playEffect(m_CarSoundEffect, null);
            m_CarAnimator.Play("CarSelectionAnimation");
            m_CarAnimator.speed = 1.0f;
            StartCoroutine(waitAndExecute(1.5f, onComplete));
        }

        public void ShowFreeSpinsWonText(int freeSpins) {
            m_FreeSpinsWonGraphics.gameObject.SetActive(true);
            m_FreeSpinsWonText.text = freeSpins.ToString();
        }
        /// <summary>
        /// Only the alpha channel changes: a fadeAmount of 0.5 keeps the red, green and blue of
        /// both the graphic and the text, and makes them half transparent.
        /// </summary>
        public void ShowFreeSpinsWonTextFaded(int freespins, float fadeAmount) {
            ShowFreeSpinsWonText(freespins);
            m_FreeSpinsWonGraphics.color = new Color(m_FreeSpinsWonGraphics.color.r, m_FreeSpinsWonGraphics.color.g, m_FreeSpinsWonGraphics.color.b, fadeAmount);
            m_FreeSpinsWonText.color = new Color(m_FreeSpinsWonText.color.r, m_FreeSpinsWonText.color.g, m_FreeSpinsWonText.color.b, fadeAmount);
        }

        private IEnumerator waitAndExecute(float duration, Action onComplete) {
            yield return new WaitForSeconds(duration);
            if (onComplete != null) {
                onComplete();
            }
        }
    }
}
