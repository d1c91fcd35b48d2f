/*
 * Timed banner for an x-of-a-kind win. Awake marks the static running flag, anchors the banner to
 * the screen camera, wires the share button, and starts a routine that reports the share offer and
 * waits m_DisplayDuration seconds. The banner closes after that wait or after a share finishes: it
 * slides out by m_XOffset, calls onComplete, and destroys itself.
 */
using System.Collections.Generic;

using UnityEngine;

namespace MelriRia
{
    public class VegasSlotsXOfAKind : AbstractXOfAKindScreen
    {
        [SerializeField]
        private tk2dUIItem m_ShareButton;

        public GoEaseType easeType;

        [SerializeField]
        tk2dCameraAnchor cameraAnchor;

        /// <summary>
        /// Static, so it is shared by all instances. Awake sets it to true.
        /// </summary>
        static public bool IsAnimationRunning = false;

        System.Action onClose;

        /// <summary>
        /// Guards CloseAnimation so the timer and a share completion cannot start two slide-outs.
        /// </summary>
        public bool m_IsAnimated = false;

        public float m_XOffset = -500;
        public float m_SlideInTweenDuration = 0.5f;
        public float m_SlideOutTweenDuration = 0.25f;
        public string m_AutoShareTag = string.Empty;
        public float m_DisplayDuration = 6f;

        private void Awake()
        {
            IsAnimationRunning = true;
            this.gameObject.SetActive(false);

            cameraAnchor.AnchorCamera = tk2dCamera.Instance.ScreenCamera;

            m_ShareButton.OnClick += onShareClicked;

            if (onClose != null)
                onClose();

            this.gameObject.SetActive(true);

            StartCoroutine(DisplayAnimation());

        }

        void onShareClicked()
        {
            FacebookManager.instance.reportShareInteraction(m_AutoShareTag, true);
            FacebookManager.instance.AutoShare(m_AutoShareTag, onAutoShare);
        }

        void onAutoShare()
        {
            CloseAnimation();
        }

        System.Collections.IEnumerator DisplayAnimation()
        {
            var parameters = new Dictionary<string, string>() { {"placement", m_AutoShareTag } };
            AnalyticsManager.sharedManager().reportEventWithStandardParameters("FACEBOOK_SHARE_PROPOSED", parameters);
            yield return new WaitForSeconds(m_DisplayDuration);

            CloseAnimation();
        }

        void CloseAnimation()
        {
            if (!m_IsAnimated)
            {
                m_IsAnimated = true;
                // Subtracting the offset moves the banner to the right by 500 units with the
                // default of -500.
                var animation = transform.positionTo(m_SlideOutTweenDuration, transform.position - new Vector3(m_XOffset, 0, 0));
                animation.easeType = easeType;

                animation.setOnCompleteHandler(t =>
                    {
                        // onComplete runs before Destroy so listeners are told before the object
                        // goes.
                        if (onComplete != null) onComplete();

                        Destroy(this.gameObject);
                    });
                Go.addTween(animation);
            }
        }
    }
}
