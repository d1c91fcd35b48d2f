/*
 * Plays a reveal for a tall wild. A mask starts 220 wide and 0 high, and the mask and a particle
 * trail both move 550 units up over 0.5 s, after which the particles are destroyed. At 1.5 s the
 * sprite fades to transparent. The flow is kept so OnDestroy can end it.
 */
using UnityEngine;

public class PhoenixSynergyTallWildAnimation : MonoBehaviour
{
	[SerializeField]
	private tk2dUIMask m_Mask;
	[SerializeField]
	private tk2dSprite m_Sprite;
	[SerializeField]
	private MelriRia.OneTimeParticleTrail m_Particles;

	private AbstractGoTween m_Tweens;
	
	// Use this for initialization
	void Start ()
	{
		GoTweenFlow tweenFlow = new GoTweenFlow();

		m_Mask.size = new Vector2(220, 0);
		tweenFlow.insert(0, Go.to(m_Mask.transform, 0.5f, new GoTweenConfig()
			.localPosition(new Vector3(0, 550, 0),  true))
		);
        tweenFlow.insert(0, Go.to(m_Particles.transform, 0.5f, new GoTweenConfig()
			.localPosition(new Vector3(0, 550, 0),  true)
			.onComplete(_t=>{m_Particles.DestroyParticles();}))
		);

		tweenFlow.insert(1.5f, Go.to(m_Sprite, 0.5f, new GoTweenConfig()
			.colorProp("color", new Color(1,1,1,0))));

		m_Tweens = tweenFlow;

		tweenFlow.play();
	}

	void OnDestroy()
    {
        if(m_Tweens != null)
        {
            m_Tweens.destroy();
        }
	}
}
