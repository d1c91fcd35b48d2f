/*
 * Door-style transition between stages. LoadStage closes two door objects and asks AppEnvironment
 * to replace the stage, then the doors reopen and the loader destroys itself. The isAnimating flag
 * spans both phases, so EndLoading does nothing while a door animation runs. Start saves the
 * doors' resting positions, and the opening animation returns them there.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MelriRia {
    public class TurboSlotsStageLoader : MonoBehaviour, IStageLoader {
        public AudioClip openSound;
        public AudioClip closeSound;

        bool isAnimating;

        public GameObject RightDoor;
        Vector3 rightDoorStartingPosition;

        public GameObject LeftDoor;
        Vector3 leftDoorStartingPosition;

        #region IStageLoader implementation

        public System.Action onLoadingAnimationComplete {
            get;
            set;
        }

        public void LoadStage(string stageName, StageOpenTriggerType openTriggerType) {
            // Set before closing, so an early EndLoading call is ignored until the doors have
            // shut.
            isAnimating = true;
            AnimateClose(() => {
                isAnimating = false;
                // EndLoading is the replacement callback and runs after isAnimating has been
                // cleared.
                AppEnvironment.instance.ReplaceStageAsync(stageName, openTriggerType, () => {
                    EndLoading();
                });
                
            });
        }

        public void EndLoading() {
            // Prevents a second opening while either animation is running.
            if (isAnimating) {
                return;
            }
            isAnimating = true;
            StartCoroutine(EndLoadingRoutine());
        }

        IEnumerator EndLoadingRoutine() {
            
            // The doors start opening two end-of-frame points after the stage replacement reports
            // completion.
            int framesToWait = 2;
            for (int i = 0; i < framesToWait; i++) {
                yield return new WaitForEndOfFrame();
            }
            AnimateOpen(() => {
                isAnimating = false;
                // The loader object removes itself once the doors are open, so each instance
                // serves a single load.
                Destroy(gameObject);
            });
        }

        #endregion

        void Start() {
            rightDoorStartingPosition = RightDoor.transform.localPosition;
            leftDoorStartingPosition = LeftDoor.transform.localPosition;
        }

        void AnimateOpen(Action onComplete) {
            SoundManager.sharedManager().playEffectAndDestroy(openSound);
            var flow = new GoTweenFlow();
            // Both doors return to the positions saved in Start over 0.5 each, at the same time
            // because both are inserted at time 0.
            var rightDoorTween = RightDoor.transform.localPositionTo(0.5f, rightDoorStartingPosition);
            rightDoorTween.easeType = GoEaseType.SineIn;
            var leftDoorTween = LeftDoor.transform.localPositionTo(0.5f, leftDoorStartingPosition);
            leftDoorTween.easeType = GoEaseType.SineIn;
            flow.insert(0.0f, leftDoorTween);
            flow.insert(0.0f, rightDoorTween);

            flow.setOnCompleteHandler(tween => {
                onComplete();
            });
            flow.play();
            flow.autoRemoveOnComplete = true;
        }

        void AnimateClose(Action onCloseAnimationComplete) {
            SoundManager.sharedManager().playEffectAndDestroy(closeSound);
            var flow = new GoTweenFlow();
            // Closing sends the right door to the local origin and the left door to (0, 0, -1),
            // which keeps the two on separate z planes.
            var rightDoorTween = RightDoor.transform.localPositionTo(0.5f, new Vector3(0, 0, 0));
            rightDoorTween.easeType = GoEaseType.SineIn;
            var leftDoorTween = LeftDoor.transform.localPositionTo(0.5f, new Vector3(0, 0, -1));
            leftDoorTween.easeType = GoEaseType.SineIn;
            flow.insert(0.0f, rightDoorTween);
            flow.insert(0.0f, leftDoorTween);

            flow.setOnCompleteHandler(tween => {
                onCloseAnimationComplete();
            });
            
            flow.play();
            flow.autoRemoveOnComplete = true;
        }
    }
}
