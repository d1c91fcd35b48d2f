/*
 * Base for the bonus cards. Every card operation is an empty virtual, so a plain AbstractCard
 * ignores clicks, display and reset, while subclasses share the touch event, sprite list and
 * revealed flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia.Bonuses
{
    public class AbstractCard : MonoBehaviour, ICard
    {
        #region card clicked mall
        public EventHandler onCardTouch { get; set; }

        public virtual void OnCardClick()
        {
        }
        #endregion

        public List<Sprite> sprites { get; set; }
        /// <summary>
        /// Only subclasses set this flag; they use it to ignore a second Display and to keep Enable
        /// from reactivating a shown card.
        /// </summary>
        public bool wasRevealed { get; protected set; }

        public virtual void displayReset(Action onAnimationEnd)
        {
        }

        public virtual void Display(TreasureData treasureData, Sprite sprite, Action onAnimationEnd)
        {
        }

        public virtual void Disable()
        {
        }

        public virtual void Enable()
        {
        }

        public virtual void Reset()
        {
        }
    }
}
