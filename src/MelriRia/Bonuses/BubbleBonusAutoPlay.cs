/*
 * Plays the bubble bonus without input: every m_TapDelay seconds it calls bubbleClick on a random
 * bubble whose y is at most 750, which is the same path a tap takes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia.Bonuses {
    [RequireComponent(typeof(BubbleBonusController))]
    public class BubbleBonusAutoPlay : MonoBehaviour {
        public float m_TapDelay = 0.2f;
        private BubbleBonusController m_BonusController;
        private List<BubbleHandler> m_Bubbles;
        private List<BubbleHandler> m_VisibleBubbles;
        private float m_TimeSinceLastTap;
        void Awake() {
            m_BonusController = GetComponent<BubbleBonusController>();
            // Holds the controller's list object itself, so this class sees the bubbles that are
            // added and removed elsewhere.
            m_Bubbles = m_BonusController.bubbleList;
            m_VisibleBubbles = new List<BubbleHandler>( m_Bubbles.Count );
        }

        void Start() {
        }

        void updateVisibleBubbles() {
            m_VisibleBubbles.Clear();
            foreach( BubbleHandler bubble in m_Bubbles ) {
                if( bubble.transform.position.y <= 750.0f ) { // If the bubble is entered the play area
                    m_VisibleBubbles.Add( bubble );
                }
            }
        }

        void takeAction() {
            updateVisibleBubbles();
            if( m_VisibleBubbles.Count > 0 ) {
                BubbleHandler bubble = m_VisibleBubbles[Random.Range( 0, m_VisibleBubbles.Count )];
                bubble.bubbleClick();
            }
        }

        // Update is called once per frame
        void Update() {
            m_TimeSinceLastTap += Time.deltaTime;
            // Resetting to zero drops any overshoot: with a 0.2 delay and 0.15-second frames, taps
            // come at 0.3, 0.6 and so on.
            if( m_TimeSinceLastTap >= m_TapDelay ) {
                m_TimeSinceLastTap = 0.0f;
                takeAction();
            }
        }
    }
}
