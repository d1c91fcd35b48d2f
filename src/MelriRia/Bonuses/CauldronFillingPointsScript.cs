/*
 * A points label that rises by m_YOffset while growing to 1.5 scale over 0.8 seconds once Start
 * runs. A separate tween fades its text, and the label destroys its own object when the rise
 * finishes.
 */
using UnityEngine;
using TMPro;


namespace MelriRia.Bonuses
{
	public class CauldronFillingPointsScript : MonoBehaviour 
	{
		public TextMeshPro m_Points;
		public float m_YOffset;

		void Start()
		{
			tweenToUp ();
		}

		void tweenToUp()
		{
			Vector3 target = new Vector3 (this.transform.position.x, this.transform.position.y + m_YOffset, this.transform.position.z );
			// An absolute world-space target, computed from the position at Start.
			PositionTweenProperty goChangeTween = new PositionTweenProperty (target, false,  false);
			ScaleTweenProperty scaleTween = new ScaleTweenProperty(new Vector3(1.5f,1.5f,1),false);
			GoTween fadeTween = m_Points.Fade(1.0f,0.0f);
			GoTweenConfig config = new GoTweenConfig ();
			config.addTweenProperty (goChangeTween);
			config.addTweenProperty (scaleTween);

			GoTween tween = new GoTween (transform, 0.8f, config);
			Go.addTween (tween);
			Go.addTween(fadeTween);
			tween.setOnCompleteHandler( (tween2)=>{Destroy( this.gameObject);} );
		}
	}
}
