/*
 * Drives the collect button. A press starts its paused animator and shakes the menu. `onOpenMouth`
 * plays the collect sound and raises `OnCollectPress`. `Display` switches between the enabled and
 * disabled visuals and writes the countdown only while collecting is not possible.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    /// <summary>
    /// Cleopatra slots lobby collect button.
    /// </summary>
    public class CleopatraSlotsLobbyCollectButton : MonoBehaviour
    {
        public tk2dUIItem button;
        public TMPro.TextMeshPro timeText;

        public Action OnCollectPress;
        public ParticleSystem onCollectSystem;

        public GameObject timerObject;
        public AudioClip collectSound;

        public Transform shootCoinsStartPos;

        public GameObject enableCollectObject;
        public GameObject disableCollectObject;

        [SerializeField] Animator m_Animator;
        public GameObject m_Menu;

        void Awake()
        {
            // Holds the animation frozen until `onCollect` sets the speed to 1.
            m_Animator.speed = 0f;
            button.OnDown += onCollect;
        }

        private void onCollect()
        {
            m_Animator.speed = 1f;
            var tween = m_Menu.transform.shake(2, new Vector3(1,2,0), GoShakeType.Position, 1, false);
            Go.addTween(tween);
            //shake btn
        }

        private void onOpenMouth()
        {
            if (collectSound != null)
            {
                SoundManager.sharedManager().playEffect(collectSound);
            }

            // Invoked without a null check, so a subscriber must exist before this runs; the lobby
            // GUI subscribes in its `Start`.
            OnCollectPress();
        }

        public void Display(bool canCollect, string newTimeString)
        {
            buttonState(canCollect);

            if (canCollect == false)
            {
                // When collecting is possible the old text is left untouched, since the timer
                // visual is hidden then.
                timeText.text = newTimeString;
            }
        }

        #region private functions

        private void buttonState(bool canCollect)
        {
            disableCollectObject.SetActive(!canCollect);
            enableCollectObject.SetActive(canCollect);
        }

        #endregion

        public void setEnabled(bool isEnabled)
        {
            this.button.enabled = isEnabled;
        }
    }
}
