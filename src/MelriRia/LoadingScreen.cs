/*
 * Spins a loading bar sprite on a repeating tween and shows a label that can be set. When the
 * tween's last iteration ends, it raises onTimeout and closes the attached Screen. The repeat
 * count comes from timeout, so the whole loop lasts about that long. Destroying the component also
 * kills the tween and closes the screen.
 */
using UnityEngine;

namespace MelriRia
{
    [RequireComponent(typeof (Screen))]
    public class LoadingScreen : MonoBehaviour
    {
        public delegate void onTimeoutDelegate();
        public static readonly float DEFAULT_TIMEOUT = 60;
        public static readonly string DEFAULT_LOADING_TEXT = "Loading...";

        public event onTimeoutDelegate onTimeout;

        private Screen screen;

        public UnityEngine.GameObject loadingBarSprite;
        public tk2dTextMesh loadingLabel;
        public float timeout = DEFAULT_TIMEOUT;

        private string loadingText = DEFAULT_LOADING_TEXT;
        public string LoadingText
        {
            get { return loadingText; }
            // Writes the label immediately, so loadingLabel must be assigned; Start assigns the
            // property to itself to push the initial text.
            set { this.loadingText = value; loadingLabel.text = loadingText; }
        }

        private void Start()
        {
            screen = GetComponent<Screen>();

            startRotating();
            LoadingText = loadingText;
        }

        private void startRotating()
        {
            float duration = 1.5f;
            // Truncating division: timeout 60 gives 40 turns of 1.5 s, which is exactly 60 s;
            // timeout 10 gives (int)6.67 = 6 turns, which is 9 s.
            int numOfIterations = (int) (timeout / duration);

            GoTweenConfig tweenConfig = new GoTweenConfig();
            RotationTweenProperty prop = new RotationTweenProperty(new Vector3(0, 0, 360), true);

            tweenConfig.loopType = GoLoopType.RestartFromBeginning;
            tweenConfig.setIterations(numOfIterations);
            tweenConfig.addTweenProperty(prop);

            // The completion callback runs only after every iteration has finished, so it marks
            // the timeout.
            GoTween tween = new GoTween(loadingBarSprite.transform, duration, tweenConfig, (completedTween) => onTimeoutReached());

            Go.addTween(tween);
        }

        private void onTimeoutReached()
        {
            // The null check lets the timeout close the screen even when nothing is subscribed.
            if (onTimeout != null)
            {
                onTimeout();
            }

            closeScreen();
        }

        private void closeScreen()
        {
            Go.killAllTweensWithTarget(loadingBarSprite.transform);

            // screen is assigned only in Start, so it is still null if closeScreen runs before
            // Start, for example on an early destroy.
            if (screen != null)
            {
                screen.Close();
            }
            else
            {
                LogManager.sharedManager.LogWarnning("LoadingScreen closed without finding a screen!");
            }
        }
        
        private void OnDestroy() {
            closeScreen();

            onTimeout = null;
            loadingBarSprite = null;
            loadingLabel = null;
            screen = null;
        }
    }
}
