/*
 * Floating points label. On Start it rises by m_YOffset and grows to 1.5 times its size over 0.8 s
 * while its text fades, then destroys its GameObject when the move and scale tween completes.
 */
using UnityEngine;

namespace MelriRia
{
	public class PointsTween : MonoBehaviour {
	
		public TMPro.TextMeshPro m_Points;
		public float m_YOffset = 0;

		private void Start()
		{
			tweenToUp();
		}

		private void tweenToUp()
		{
			Vector3 newPotion = new Vector3(transform.position.x, transform.position.y + m_YOffset, transform.position.z);
			// Passing false makes both the position and scale targets absolute.
			PositionTweenProperty prop = new PositionTweenProperty(newPotion, false);
			ScaleTweenProperty scale = new ScaleTweenProperty(new Vector3(1.5f, 1.5f, 1), false);
			GoTween fadeTween = m_Points.Fade(1, 0);
			GoTweenConfig config = new GoTweenConfig();
			config.addTweenProperty(prop);
			config.addTweenProperty(scale);
			GoTween tween = new GoTween(transform, 0.8f, config);
			Go.addTween(tween);
			Go.addTween(fadeTween);
			tween.setOnCompleteHandler(tween2 => {Destroy(gameObject);});
		}
	}
}
