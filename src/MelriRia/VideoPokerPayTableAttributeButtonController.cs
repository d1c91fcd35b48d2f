/*
 * Drives one selectable pay-table row. init fills its two labels from a pay-table entry and stores
 * the row's index. A tap switches the sprite to its lit variant, tints both labels blue and passes
 * that index to every registered handler. SetBackToOriginal restores the plain sprite so a caller
 * can clear the previous selection. Awake must run before any tap, and a handler must be
 * registered before the first tap.
 */
using System;
using TMPro;
using UnityEngine;

namespace MelriRia
{

    public class VideoPokerPayTableAttributeButtonController : MonoBehaviour
    {
        private int m_index;
        private Action<int> m_notifyClick;
        private tk2dSprite m_sprite;
        
        public TextMeshPro m_buttonText;
        public TextMeshPro m_buttonMultiplayer;

        // button index in pay table model;
        private VideoPokerPayTableAttributeData m_data;

        public void Awake()
        {
            m_sprite = GetComponent<tk2dSprite>();
            // Paired with the removal in OnDestroy, so the item keeps no handler pointing at a
            // destroyed controller.
            GetComponent<tk2dUIItem>().OnClick += onClick;
        }

        private void OnDestroy()
        {
            GetComponent<tk2dUIItem>().OnClick -= onClick;
        }

        public void registerToNotifyClick(Action<int> notifyClick)
        {
            // Uses += so several listeners can each receive the same index.
            m_notifyClick += notifyClick;
        }

        /// <summary>
        /// init postion
        /// <param name="index">Index.</param>
        /// index is key in pay table model
        /// </summary>
        public void init(int index, VideoPokerPayTableAttributeData data)
        {
            m_index = index;
            m_data = data;

            // set data in button
            m_buttonText.text = data.Message;
            // A multiplier of 25 shows as "25X".
            m_buttonMultiplayer.text = data.BetMultiplayer + "X";
        }

        public void SetBackToOriginal()
        {
            m_sprite.SetSprite("paytable_bt_on");
            m_buttonText.color = new Color(255,255,255);
            m_buttonMultiplayer.color = new Color(255, 255, 255);
        }

        private void onClick()
        {
            m_sprite.SetSprite("paytable_bt_on_light");
            m_buttonText.color = Color.blue;
            m_buttonMultiplayer.color = Color.blue;
            // Sends the stored key rather than the data, so listeners look the row up in their own
            // table.
            m_notifyClick(m_index);
        }
    }
}
