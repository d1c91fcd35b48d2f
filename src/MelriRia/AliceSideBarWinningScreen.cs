/*
 * Win popup built on SymbolSideBarWinScreen. Awake shrinks the header, cat, glow and button to
 * zero scale and stops the coin particles. Start plays one GoTweenFlow that pops them back in with
 * easeType and counts the shown amount up through WinAmount. The button stays disabled until the
 * count-up tween finishes.
 */
using UnityEngine;

namespace MelriRia 
{
public class AliceSideBarWinningScreen: SymbolSideBarWinScreen 
{
	public GameObject m_Cat;
	public GameObject m_Glow;
	public GameObject m_Header;
	public ParticleSystem m_Coins;

	public AudioClip WinSound;

	/// <summary>
	/// Target of the count-up tween: each set stores the value and reformats scoreText, when one
	/// exists.
	/// </summary>
	public long WinAmount
	{
        get {return score;}
		set { score = value;
			if(scoreText != null)
			{
				scoreText.text = Tools.getNumericFormatString(value);
			}
		}
	}

    private long score;

    public GoEaseType easeType = GoEaseType.BounceOut;
    void Awake()
    {
        if (scoreText == null)
        {
            // Falls back to finding the text component on scoreTextObj when none was assigned.
            scoreText = (ITextComponent)scoreTextObj.GetComponent(typeof(ITextComponent));
        }

        button.enabled = false;
        button.transform.localScale = Vector3.zero;

        m_Glow.transform.localScale = Vector3.zero;
        m_Cat.transform.localScale = Vector3.zero;
        m_Header.transform.localScale = Vector3.zero;
        m_Coins.Stop();
    }

    void Start()
    {
        playAnimation();
    }

    void playAnimation()
    {
        SoundManager.sharedManager().stopSpinSound();
        SoundManager.sharedManager().playEffect(WinSound, null);

        GoTweenFlow flow = new GoTweenFlow();

        GoTween headerScale = m_Header.transform.scaleTo(0.5f, Vector3.one);
        headerScale.easeType = easeType;

        GoTween catScale = m_Cat.transform.scaleTo(0.5f, Vector3.one);
        catScale.easeType = easeType;
        catScale.setOnCompleteHandler((t)=>
        {
            m_Coins.Play();
        });

        GoTween glowScale = m_Glow.transform.scaleTo(0.5f, Vector3.one);
        glowScale.easeType = easeType;

        GoTween buttonScale = button.transform.scaleTo(0.5f, Vector3.one);
        buttonScale.easeType = easeType;

        GoTweenConfig empConfig = new GoTweenConfig();
        // The string names the WinAmount property above, so the two must stay in step.
        LongTweenProperty scoreProp = new LongTweenProperty("WinAmount", this.winAmount);
        empConfig.addTweenProperty(scoreProp);
        empConfig.setEaseType(GoEaseType.QuadOut);

        GoTween tween = new GoTween(this, 1, empConfig, (t) =>{
            button.enabled = true;
        });
        
        // Timeline: header 0–0.5 s, cat 0.3–0.8 s with coins at its end, count-up 0.3–1.3 s
        // enabling the button, glow 0.8–1.3 s, button grows 1.0–1.5 s.
        flow.insert(0.3f, tween);
        flow.insert(0f, headerScale);
        flow.insert(0.3f, catScale);
        flow.insert(0.8f, glowScale);
        flow.insert(1f, buttonScale);
        flow.play();
    }
}
}
