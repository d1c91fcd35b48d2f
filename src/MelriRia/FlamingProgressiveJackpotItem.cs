/*
 * Shows one progressive jackpot entry: it swaps between qualified and unqualified visuals, dims
 * the amount label when unqualified, writes the formatted amount, and slides a status banner down
 * and back up. The banner run starts in two ways: from SetJackpotQualifiedStatus when the status
 * really changes, or from a click on the child tk2dUIItem when no run is active. The m_isAnimated
 * flag is shared by the click handler, bannerAnimation and the chain's completion handler. Awake
 * hides both banners and hooks the click, so it must run before the first status change.
 */
using UnityEngine;
using TMPro;

namespace MelriRia
{
    public class FlamingProgressiveJackpotItem : MonoBehaviour, IProgressiveJackpotItem
    {

        public GameObject unqualified;
        public GameObject qualified;
        public GameObject amountGameObject;
        public eJackpotType m_JackpotType;
        public TextMeshPro label;
        public GameObject unqualifiedBanner;
        public GameObject qualifiedBanner;
        GoEaseType ease = GoEaseType.SineOut;
        bool m_isQualified = false, m_isAnimated = false;
        /// <summary>
        /// Distance in local units that the banner slides; for example, with 55 it first moves from
        /// y = 0 to y = -55.
        /// </summary>
        float ANIMATION_OFFSET = 55.0f;

        tk2dUIItem button;
        GoTweenChain tweenChain;

        #region IProgressiveJackpotItem implementation

        public eJackpotType JackpotType
        {
            get
            {
                return m_JackpotType;
            }
        }

        void Awake()
        {
            if (unqualifiedBanner != null)
            {
                unqualifiedBanner.SetActive(false);
            }

            if (qualifiedBanner != null)
            {
                qualifiedBanner.SetActive(false);
            }
            button = GetComponentInChildren<tk2dUIItem>();
            button.OnClick += OnBannerClicked;
        }

        public void SetJackpotQualifiedStatus(bool status)
        {

            // Animates only on an actual change, so repeated calls with the same status do not
            // restart the banner.
            if (m_isQualified != status)
            {
                m_isQualified = status;

                bannerAnimation();
            }
            // The object and label updates still run on every call, keeping the visuals in step
            // even when the status did not change.
            unqualified.SetActive(!status);
            qualified.SetActive(status);

            if (status)
            {
                label.color = new Color(1, 1, 1, 1);
            }
            else
            {
                // An alpha of 0.4 greys out the amount while the player is not qualified.
                label.color = new Color(1, 1, 1, 0.4f);
            }
        }

        public void SetJackpotAmount(long amount)
        {
            label.text = Tools.getNumericFormatString(amount);
        }
#endregion
        #region Animations
        private void OnBannerClicked()
        {

            if (!m_isAnimated)
            {
                bannerAnimation();
            }

        }
        private void bannerAnimation()
        {
            // With no qualified banner assigned, no banner animates for either status.
            if (qualifiedBanner == null)
                return;
            if (m_isAnimated == true)
            {
                if (qualifiedBanner != null)
                {
                    qualifiedBanner.SetActive(false);
                }

                if (unqualifiedBanner != null)
                {
                    unqualifiedBanner.SetActive(false);
                }
                // A new run finishes the running chain first, so two chains never move the same
                // banner at once.
                tweenChain.complete();
            }

            GameObject banner = null;
            if (m_isQualified == true)
            {
                if (qualifiedBanner != null)
                {
                    banner = qualifiedBanner;
                }
                else
                    return;
            }
            else
            {
                if (unqualifiedBanner != null)
                {
                    banner = unqualifiedBanner;
                }
                else
                    return;
            }



            m_isAnimated = true;
            banner.SetActive(true);
            // Resets to the local origin and keeps z, so an interrupted run cannot shift where the
            // next run starts.
            banner.transform.localPosition = new Vector3(0, 0, banner.transform.localPosition.z);
            tweenChain = new GoTweenChain();
            Vector3 Mdestingation = banner.transform.localPosition - new Vector3(0, ANIMATION_OFFSET, 0);
            var Mtween = banner.transform.localPositionTo(0.5f, Mdestingation);
            Mtween.easeType = ease;

            tweenChain.append(Mtween);

            tweenChain.appendDelay(4.0f);

            // This is computed before the chain plays, while the banner is still at y = 0, so with
            // an offset of 55 the target is y = 55 and the second tween moves from -55 to 55.
            Vector3 Sdestingation = banner.transform.localPosition + new Vector3(0, ANIMATION_OFFSET, 0);
            var Stween = banner.transform.localPositionTo(0.5f, Sdestingation);
            Stween.easeType = ease;

            tweenChain.append(Stween);

            // Clearing the flag here is what lets a later click start another run.
            tweenChain.setOnCompleteHandler((tween) =>
            {
                m_isAnimated = false;
                banner.SetActive(false);
            });

            tweenChain.play();
        }

        private void OnDestroy()
        {
            if (tweenChain != null)
            {
                tweenChain.complete();
            }
        }

        #endregion
    }
}
