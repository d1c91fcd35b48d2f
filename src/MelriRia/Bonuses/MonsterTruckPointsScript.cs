/*
 * Animates a floating points label. Over 0.8 seconds the label moves up by m_YOffset and scales to
 * 1.5 by 1.5, while a separate fade tween runs on the text. The object destroys itself when the
 * move finishes.
 */
using UnityEngine;
using TMPro;

namespace MelriRia.Bonuses
{
    public class MonsterTruckPointsScript : MonoBehaviour
	{
        public TextMeshPro m_Points;
        public float m_YOffset;

        void Start()
        {
            tweenToUp();
        }

        private void tweenToUp()
        {
            Vector3 targetForMove = new Vector3(transform.position.x, transform.position.y + m_YOffset, transform.position.z);
            PositionTweenProperty moveUp = new PositionTweenProperty(targetForMove, false, false);
            // The scale target is absolute, not relative to the prefab's own scale.
            ScaleTweenProperty scale = new ScaleTweenProperty(new Vector3(1.5f, 1.5f, 1), false);
            GoTween fadeTween = GoKitExtensions.Fade(m_Points, 1, 0);
			GoTweenConfig tweenConfig = new GoTweenConfig();
			tweenConfig.addTweenProperty(moveUp);
			tweenConfig.addTweenProperty(scale);

			GoTween moveUpTween = new GoTween(transform, 0.8f, tweenConfig, null);
			
			Go.addTween(moveUpTween);
			Go.addTween(fadeTween);
			
			// The handler is attached after the tween is added; it still fires, because the tween
			// completes in a later update.
			moveUpTween.setOnCompleteHandler(tween2 => {Destroy(gameObject); });
        }
    }
}
