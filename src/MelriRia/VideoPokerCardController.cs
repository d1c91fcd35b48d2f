/*
 * Drives one on-screen card: it shows a VideoPokerCard face by sprite name, animates a flip,
 * toggles the hold, win, lose and glow overlays, and reports clicks by card index. Listeners
 * subscribe through the register methods. A click goes to the hold listeners when hold is
 * available and the card is not in double-up mode, and to the double-up listeners when it is.
 * flipCard builds a two-step rotation chain whose midpoint swaps the sprite, and returns the chain
 * without calling play on it. Fade, setIsPayTable and setCanHold all change whether the button
 * takes clicks.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

namespace MelriRia
{
    public class VideoPokerCardController : MonoBehaviour
    {
        public GameObject m_holdLabel;
        private bool m_isHold;
        public GameObject m_winLabel;
        public GameObject m_loseLabel;
        public GameObject m_glow;
				
        private tk2dSprite m_sprite;

        /// <summary>
        /// Overwritten on every flipCard call.
        /// </summary>
        private GoTween m_yRotationBegin;
        private GoTween m_yRotationEnd;
        private GoTween m_fadeTween;

        // Notify functions
        public int m_index;
        /// <summary>
        /// Multicast delegates built by the register and unregister methods. onClick invokes
        /// m_NotifyHold without a null check, so a hold listener must be registered before a click
        /// can arrive while hold is available.
        /// </summary>
        Action<int> m_NotifyHold;
        Action<int> m_NotifyDoubleUp;

        /// <summary>
        /// Set by setCanHold. It gates both onClick and setHold, so setHold does nothing while it
        /// is false.
        /// </summary>
        private bool m_isHoldAvailible;
        private tk2dUIItem m_button;
        public bool m_isPayTable;
        bool m_isFade;
        bool m_isDoubleUp;
        private bool m_flipEnable = true;

        public AudioClip m_flipCardSound;
		
        private void Awake()
        {
            m_holdLabel.SetActive(false);
            m_winLabel.SetActive(false);
            m_loseLabel.SetActive(false);
            m_glow.SetActive(false);

            m_sprite = gameObject.GetComponent<tk2dSprite>();

            m_button = gameObject.GetComponent<tk2dUIItem>();
            m_button.OnClick += onClick;
        }

        private void OnDestroy()
        {
            m_button.OnClick -= onClick;
        }

        /// <summary>
        /// Disables the button for the length of the fade and re-enables it in the completion
        /// handler, so clicks are ignored until the fade finishes.
        /// </summary>
        public void Fade(float duration, float alpha)
        {
            m_button.enabled = false;
            m_fadeTween = m_sprite.Fade(duration, alpha);
            m_fadeTween.setOnCompleteHandler((Tween) =>
            {
                m_button.enabled = true;
            });

            Go.addTween(m_fadeTween);
        }

        void onClick()
        {
            // The two branches test m_isDoubleUp in opposite ways, so one click reaches at most
            // one kind of listener. The hold listeners are notified before setHold flips the
            // label.
            if (!m_isDoubleUp && m_isHoldAvailible)
            {
                m_NotifyHold((int)m_index);
                setHold(!m_isHold);
            }
            if (m_isDoubleUp && m_NotifyDoubleUp != null)
            {
                m_NotifyDoubleUp((int)m_index);
            }
        }

        public void setIsPayTable(bool isPayTable)
        {
            // A later setCanHold call re-enables the button and undoes this.
            m_button.enabled = !isPayTable;
        }

        public void registerToNotifyHold(Action<int> func)
        {
            this.m_NotifyHold += func;
        }

        public void registerToNotifyDoubleUp(Action<int> func)
        {
            this.m_NotifyDoubleUp += func;
        }

        public void unregisterToNotifyHold(Action<int> func)
        {
            this.m_NotifyHold -= func;
        }

        public void unregisterToNotifyDoubleUp(Action<int> func)
        {
            this.m_NotifyDoubleUp -= func;
        }

        public void setCanHold(bool canHold)
        {
            // Turns clicks back on even after setIsPayTable(true) or during a fade.
            m_button.enabled = true;
            m_isHoldAvailible = canHold;
        }

        public void setGlow(bool isGlow)
        {
            m_glow.SetActive(isGlow);
        }
        public void setLose(bool isLost) 
        {
            m_loseLabel.SetActive(isLost);
        }
        public void setHold(bool toHold)
        {
            // Ignored while hold is unavailable, so any hold labels must be cleared before calling
            // setCanHold(false).
            if (m_isHoldAvailible)
            {
                m_holdLabel.SetActive(toHold);
                m_isHold = toHold;
            }
        }
        public void setDoubleUp(bool isDoubleUp)
        {
            m_isDoubleUp = isDoubleUp;
        }
        public void setWin(bool win)
        {
            m_winLabel.SetActive(win);
        }

        /// <summary>
        /// Builds a lower-case sprite name from value and suit. Values strictly between ACE and
        /// JACK use their number, TWO_WILD uses 2 plus a _WILD suffix, and every other value uses
        /// its enum name. For example, the value numbered 7 in HEARTS gives 7_hearts, and TWO_WILD
        /// in SPADES gives 2_spades_wild.
        /// </summary>
        public void flipCardNoAnimation(VideoPokerCard card)
        {
            string numberStr;
            if ((int)card.Value < (int)eCardValue.JACK && (int)card.Value > (int)eCardValue.ACE)
                numberStr = ((int)card.Value).ToString();
            else if (card.Value == eCardValue.TWO_WILD)
                numberStr = "2";
            else
                numberStr = card.Value.ToString();

            string wild;
            if (card.Value == eCardValue.TWO_WILD)
                wild = "_WILD";
            else
                wild = string.Empty;

            string spritStr;
            // A value of 0 replaces whatever name was built above with the card cover.
            if (card.Value == 0)
                spritStr = "Card_cover";
            else
                spritStr = (numberStr + "_" + card.Suit.ToString() + wild).ToLower();

            m_sprite.SetSprite(spritStr);
        }

        public GoTweenChain flipCard(VideoPokerCard card)
        {
            return this.flipCard(card, true);
        }
        public GoTweenChain flipCard(VideoPokerCard card, bool playSound)
        {
            // Restores full alpha and clears m_isFade before flipping, so a card left faded shows
            // opaque again.
            m_sprite.color = new Color(m_sprite.color.r, m_sprite.color.g, m_sprite.color.b, 1);
            m_isFade = false;

            float duration = 0.1f;

            // The first half turns the card to 90 degrees on y, where it is edge-on. The second
            // half turns it back to 0.
            Quaternion newRotationBegin = Quaternion.Euler(gameObject.transform.rotation.x, 90f, gameObject.transform.rotation.z);

            m_yRotationBegin = transform.rotationTo(duration, newRotationBegin);
            m_yRotationBegin.setOnInitHandler((Tween) =>
            {
                // The sound plays when the first half starts. On a pay-table card, a value-0 card,
                // which shows the cover, stays silent.
                if (m_flipCardSound != null && playSound)
                {
                    if (!m_isPayTable || (m_isPayTable && card.Value != 0))
                    {
                        SoundManager.sharedManager().playEffectAndDestroy(m_flipCardSound);
                    }
                }
            });

            // The face changes only at the edge-on midpoint, between the two halves.
            m_yRotationBegin.setOnCompleteHandler((Tween) =>
            {
                this.flipCardNoAnimation(card);
            });
            
            Quaternion newRotationEnd = Quaternion.Euler(this.gameObject.transform.rotation.x, 0f, this.gameObject.transform.rotation.z);
            m_yRotationEnd = this.gameObject.transform.rotationTo(duration, newRotationEnd);

            // The two 0.1 s halves run one after the other, so a whole flip takes 0.2 s.
            var allFade = new GoTweenChain();

            allFade.append(m_yRotationBegin);
            allFade.append(m_yRotationEnd);


            return allFade;
        }

        public void cancelAlpha()
        {
            // Stops all tweens on the sprite through Go, including one started by Fade, then
            // forces alpha to 1.
            Go.killAllTweensWithTarget(m_sprite);
            m_sprite.color = new Color(m_sprite.color.r, m_sprite.color.g, m_sprite.color.b, 1);
        }

        /// <summary>
        /// Loops forever, flipping to one of four fixed cards each second.
        /// </summary>
        IEnumerator play()
        {
            while (true)
            {
                yield return new WaitForSeconds(1);
                flipCard(new VideoPokerCard(eCardsSuit.CLUBS, eCardValue.ACE));
                yield return new WaitForSeconds(1);
                flipCard(new VideoPokerCard(eCardsSuit.DIAMONDS, eCardValue.THREE));
                yield return new WaitForSeconds(1);
                flipCard(new VideoPokerCard(eCardsSuit.SPADES, eCardValue.ACE));
                yield return new WaitForSeconds(1);
                flipCard(new VideoPokerCard(eCardsSuit.HEARTS, eCardValue.ACE));
            }
        }

        void Update()
        {
        }
    }
}
