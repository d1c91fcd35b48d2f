/*
 * Lobby collect button that switches between a ready state, with a particle effect and collect
 * text, and a countdown state that shows a time string. A press stops the particles, plays a gong
 * and shakes the button for 0.75. OnCollectPress fires only when that shake tween completes.
 * Display sets the sprites through onStateChange and then the visible children, and setEnabled
 * gates input on its own.
 */
using System;
using TMPro;
using UnityEngine;

namespace MelriRia {
    public class UnicornSlotsLobbyCollectButton : MonoBehaviour {
        public tk2dUIItem button;
        public TextMeshPro timeText;
        public tk2dSprite buttonGraphic;
        public GameObject collectSprite;
        public GameObject collectedSpriteEnabled;
        public GameObject collectedSpriteDisabled;
        public Action OnCollectPress;
        public ParticleSystem onCollectReadySystem;
        public GameObject collectTextObject;
        public GameObject timerObject;
        public AudioClip gongSound;
        public string CollectSprite;
        public string CollectedSprite;

        const int CAN_COLLECT_STATE = 1;
        const int TIMER_STATE = 2;
        const int UNINITIALIZED_STATE = 0;
        /// <summary>
        /// Written by Display to record which state was last shown.
        /// </summary>
        int previousState = UNINITIALIZED_STATE;
        private tk2dSprite collectTk2dSprite;

        void Awake() {
            // Reacts on press-down rather than on a full click.
            button.OnDown += onCollect;
            collectTk2dSprite = collectSprite.GetComponent<tk2dSprite>();
        }

        void Start() {
        }

        void onCollect() {
            if (onCollectReadySystem != null) {
                onCollectReadySystem.Stop();
            }
            GoTweenConfig goTweenConfig = new GoTweenConfig();
            ShakeTweenProperty shakeTweenProperty =
                new ShakeTweenProperty(new Vector3(7.5f, 7.5f, 0), GoShakeType.Position, 1, true);
            goTweenConfig.addTweenProperty(shakeTweenProperty);
            // OnCollectPress runs in the tween's completion callback, so the collect is reported
            // after the 0.75 shake rather than at the press itself.
            GoTween goTween = new GoTween(gameObject.transform, 0.75f, goTweenConfig, tween => {
                OnCollectPress();
            });
            SoundManager.sharedManager().playEffect(gongSound, null);
            Go.addTween(goTween);
        }

        public void Display(bool canCollect, string newTimeString) {
            // The sprite swap runs on every call, so the graphics follow canCollect even when the
            // state has not changed.
            onStateChange(canCollect);if (canCollect) {
                // Checking isPlaying avoids restarting the effect when the ready state is sent
                // again.
                if (onCollectReadySystem != null && !onCollectReadySystem.isPlaying) {
                    onCollectReadySystem.Play();
                }

                timerObject.SetActive(false);
                collectTextObject.SetActive(true);
                previousState = CAN_COLLECT_STATE;
                gameObject.SetActive(true);
                collectSprite.SetActive(true);
            } else {
                // The countdown branch stops the particles and leaves the object's active state as
                // it was.
                if (onCollectReadySystem != null) {
                    onCollectReadySystem.Stop();
                }

                previousState = TIMER_STATE;
                timerObject.SetActive(true);
                collectTextObject.SetActive(false);
                timeText.text = newTimeString;
            }
        }

        private void onStateChange(bool canCollect) {
            if (canCollect) {
                collectedSpriteEnabled.SetActive(true);
                collectTk2dSprite.SetSprite(CollectSprite);
                collectedSpriteDisabled.SetActive(false);
            } else {
                collectedSpriteEnabled.SetActive(false);
                collectTk2dSprite.SetSprite(CollectedSprite);
                collectedSpriteDisabled.SetActive(true);
            }
        }

        public void setEnabled(bool isEnabled) {
            button.enabled = isEnabled;
        }


        void Update() {
        }
    }
}
