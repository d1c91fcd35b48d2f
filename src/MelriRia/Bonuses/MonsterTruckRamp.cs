/*
 * A ramp on the road that keeps pulsing its arrow. When the truck touches it, the ramp removes the
 * arrow and its own collider, makes the truck jump and takes the next point value. The pulse
 * restarts from FixedUpdate whenever the previous one finishes, and m_IsAnimating prevents
 * overlapping flows. Scoring follows the same rule as a car: a negative value ends the round
 * unless the ending is already marked.
 */
using UnityEngine;

namespace MelriRia.Bonuses
{
    public class MonsterTruckRamp : MonoBehaviour
	{
        public GameObject m_Arrow;
        public string[] m_CarColors;

        private bool m_IsAnimating;
        private Vector3 m_OriginalScale;
        private Vector3 m_NewScale;
        private MonsterTruckBonusScript m_MonsterTruckBonusScript;

        void Start()
        {
            m_MonsterTruckBonusScript = MonsterTruckBonusScript.Instance();
            // One pulse lasts 1.6 seconds: 0.8 seconds up to this 1.5 scale, then 0.8 seconds back
            // down to 1.
            m_OriginalScale = new Vector3(1.5f, 1.5f, 1);
            m_NewScale = new Vector3(1, 1, 1);
        }

        void FixedUpdate()
        {
            if (!m_IsAnimating && m_Arrow.gameObject != null)
            {
                arrowTween();
            }
        }
        
        private void arrowTween()
        {
            float tweenDuration = 0.8f;
            m_IsAnimating = true;
            GoTween tween1 = GoKitTweenExtensions.scaleTo(m_Arrow.transform, tweenDuration, m_OriginalScale, false);
            GoTween tween2 = GoKitTweenExtensions.scaleTo(m_Arrow.transform, tweenDuration, m_NewScale, false);
            GoTweenFlow flow = new GoTweenFlow();
            flow.insert(0, tween1);
            flow.insert(tweenDuration, tween2);
            // Clearing the flag on completion lets the next FixedUpdate start a new pulse.
            flow.setOnCompleteHandler(tween => { m_IsAnimating = false; });
            flow.play();
        }
        
        void OnTriggerEnter2D(Collider2D other)
        {
            Destroy(m_Arrow.gameObject);
            Destroy(GetComponent<BoxCollider2D>());
            // The jump sets the truck's shared animating flag, so taps to change lanes are ignored
            // while the jump runs.
            m_MonsterTruckBonusScript.PlayJumpTruckAnimation();
            int newValue = m_MonsterTruckBonusScript.GetNextValueOfPoints();
            if (newValue < 0)
            {
				if (m_MonsterTruckBonusScript.isGameOverAnimation) {
					return;
				}
                m_MonsterTruckBonusScript.EndBonus();
                return;
            }
            m_MonsterTruckBonusScript.AddPointsToScore(newValue);
            m_MonsterTruckBonusScript.ShowPointsAnimation(newValue);
        }
    }
}
