/*
 * Shows one progressive jackpot entry: its amount label, a qualified or unqualified indicator, and
 * a banner that slides down and back up. SetJackpotQualifiedStatus sets the indicators and replays
 * the banner when the status changes. A click on the child tk2dUIItem replays the banner only if
 * no animation is running. bannerAnimation keeps its chain in tweenChain, m_isAnimated tracks
 * whether one is playing, and OnDestroy completes it.
 */
using UnityEngine;

namespace MelriRia
{
    public class ProgressiveJackpItem : MonoBehaviour, IProgressiveJackpotItem
    {
        public GameObject indecation;
        public GameObject unqualified;
        public GameObject amountGameObject;

        public eJackpotType m_JackpotType;
        public eJackpotType JackpotType { get { return m_JackpotType; }}

        public GameObject unqualifiedBanner;
        public GameObject qualifiedBanner;

        private ITextComponent label;

        private bool m_isQualified = false;
        private bool m_isAnimated = false;

        private tk2dUIItem button;

        private GoTweenChain tweenChain;
        private GoEaseType ease = GoEaseType.SineOut;
        /// <summary>
        /// Local vertical distance the banner moves each way.
        /// </summary>
        private float ANIMATION_OFFSET = 55f;

        void Awake()
        {
            unqualifiedBanner.SetActive (false);
            qualifiedBanner.SetActive (false);

            // amountGameObject must carry an ITextComponent, and a tk2dUIItem must exist on this
            // object or a child, because both are used without null checks.
            label = (ITextComponent)amountGameObject.GetComponent (typeof(ITextComponent));
            button = GetComponentInChildren<tk2dUIItem>();

            button.OnClick += OnBannerClicked;

        }

        public void SetJackpotQualifiedStatus (bool status){
            // The banner plays only on a real change; repeated calls with the same status just
            // reapply the indicators.
            if (m_isQualified != status) {
                m_isQualified = status;
                bannerAnimation ();
            } 

            indecation.SetActive(status);
            unqualified.SetActive (!status);
        }

        public void SetJackpotAmount(long amount) {
            label.text = Tools.getNumericFormatString(amount);
        }

        void OnBannerClicked()
        {
            if (!m_isAnimated) {
                bannerAnimation ();
            }
        }

        private void bannerAnimation() {
            
            // A running animation is cut short: both banners are hidden and the old chain is
            // completed before a new chain replaces it.
            if (m_isAnimated) {
                qualifiedBanner.SetActive(false);
                unqualifiedBanner.SetActive (false);

                tweenChain.complete ();
            }
            m_isAnimated = true;

            GameObject banner = null;
            if (m_isQualified) {
                if (qualifiedBanner != null) {
                    banner = qualifiedBanner;
                }
                else {
                    return;
                }
            }
            else {
                if (unqualifiedBanner != null) {
                    banner = unqualifiedBanner;
                }
                else {
                    return;
                }
            }

            banner.SetActive (true);
            // Resets the banner to x = 0, y = 0, keeping z, so each run starts from the same place
            // even after an interrupted chain.
            banner.transform.localPosition = new Vector3 (0, 0, banner.transform.localPosition.z);

            // With ANIMATION_OFFSET 55 the banner eases to y = -55 over 0.5 s, waits 4 s, then
            // eases to y = +55 over 0.5 s, 5 s in all.
            Vector3 firstStep = banner.transform.localPosition - new Vector3 (0, ANIMATION_OFFSET, 0f);
            Vector3 secondStep = banner.transform.localPosition + new Vector3 (0, ANIMATION_OFFSET, 0f);

            tweenChain = new GoTweenChain();

            var moveDownTween = Go.to(banner.transform, 0.5f, new GoTweenConfig().localPosition( firstStep));
            moveDownTween.easeType = ease;
            tweenChain.append(moveDownTween);

            tweenChain.appendDelay(4);

            var moveUpTween = Go.to(banner.transform, 0.5f, new GoTweenConfig().localPosition(secondStep));
            moveUpTween.easeType = ease;
            tweenChain.append(moveUpTween);

            // When the chain ends the flag clears so clicks work again, and the banner is hidden.
            tweenChain.setOnCompleteHandler((tween) => {
                m_isAnimated = false;
                banner.SetActive(false);
            });
            tweenChain.play();
        }

        private void OnDestroy() {
            if (tweenChain != null) {
                tweenChain.complete ();
            }
        }
    }
}
