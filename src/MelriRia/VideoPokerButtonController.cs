/*
 * Swaps a tk2d sprite between named images in response to the tk2dUIItem on the same object, and
 * plays an optional click sound. Awake picks one of two wirings by isDebug. In normal mode
 * pressedImage shows while the button is held down and idealImage shows on release. In debug mode
 * each click toggles between the two through the state field. setDisabled shows disabledImage, and
 * while it is set the down and up handlers skip their sprite changes.
 */
using UnityEngine;

namespace MelriRia
{
    public class VideoPokerButtonController : MonoBehaviour
    {
        private enum eButtonDebug { PRESSED, IDEAL };

        private tk2dSprite      m_sprite;
        private tk2dUIItem      m_button;
        /// <summary>
        /// Only debug mode reads or writes this. It starts at IDEAL, so the first debug click shows
        /// pressedImage.
        /// </summary>
        private eButtonDebug    state = eButtonDebug.IDEAL;
        public string idealImage;
        public string pressedImage;
        public string disabledImage;
        public bool isDebug;
        public AudioClip m_clickSound;

        bool m_isDisabled;

        private void Awake()
        {
            m_sprite = GetComponent<tk2dSprite>();
            m_button = GetComponent<tk2dUIItem>();
            m_isDisabled = false;

            if (!isDebug)
            {
                m_button.OnDown += onButtonPressed;
                m_button.OnUp += onButtonreleased;
            }
            else
            {
                m_button.OnClick += HandleOnClick;
            }
        }

        /// <summary>
        /// Unsubscribes using the same isDebug branch as Awake, so isDebug must not change between
        /// the two calls or the handlers added in Awake stay attached.
        /// </summary>
        private void OnDestroy()
        {
            if (!isDebug)
            {
                m_button.OnDown -= onButtonPressed;
                m_button.OnUp -= onButtonreleased;
            }
            else
            {
                m_button.OnClick -= HandleOnClick;
            }
        }

        private void HandleOnClick()
        {
            // Debug clicks do not check m_isDisabled, so they toggle the sprite even while the
            // button is disabled.
            if (state == eButtonDebug.IDEAL)
            {
                m_sprite.SetSprite(pressedImage);
                state = eButtonDebug.PRESSED;
            }
            else if (state == eButtonDebug.PRESSED)
            {
                m_sprite.SetSprite(idealImage);
                state = eButtonDebug.IDEAL;
            }
            
            if (m_clickSound != null)
            {
                SoundManager.sharedManager().playEffectAndDestroy(m_clickSound);
            }
        }

        private void onButtonPressed()
        {
            // While disabled, a press neither swaps the sprite nor plays the sound, so
            // disabledImage stays in place.
            if (!m_isDisabled)
            {
                m_sprite.SetSprite(pressedImage);
                if (m_clickSound != null)
                {
                    SoundManager.sharedManager().playEffectAndDestroy(m_clickSound);
                }
            }
        }

        private void onButtonreleased()
        {
            if (!m_isDisabled)
            {
                m_sprite.SetSprite(idealImage);
            }
        }

        /// <summary>
        /// Re-enabling always shows idealImage, even if the button is held down at that moment.
        /// </summary>
        public void setDisabled(bool toDisable)
        {
            m_isDisabled = toDisable;
            if (toDisable)
            {
                m_sprite.SetSprite(disabledImage);
            }
            else
            {
                m_sprite.SetSprite(idealImage);
            }
        }

        public bool isDisabled()
        {
            return m_isDisabled;
        }
    }
}
