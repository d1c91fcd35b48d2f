/*
 * Shows a two-stage mystery box reward. Construct loads and instantiates the prefab, whose Awake
 * runs during Instantiate, and then Create fills in the amount and hides the win panel. The first
 * close-button tap shrinks the open-the-box panel and grows the win panel. The next tap closes the
 * screen, and if onClose is set, the spin sound resumes before it runs.
 */
using System;
using UnityEngine;

namespace MelriRia
{
public class MysteryBoxWinScreen : MonoBehaviour
{
	public tk2dUIItem closeButton;
	public AudioClip m_soundEffect;
	public GameObject amountGameObject;
	public GameObject m_winScreen;
	public GameObject m_openTheBoxScreen;

	private ITextComponent amountText;
	private GoTweenChain m_currentTweenChain;
	private Screen screen;
	private bool m_isAnimated;
	private bool m_winScreenAnimationPlayed;
	
	private System.Action onComplete;
	
	public static void Construct(string resourceRequestTag, long winAmount, GameObject parent, System.Action onClose)
	{
		GameObject mysteryBoxPrefab = ResourceManager.sharedManager.LoadPrefab("MysteryBoxWinScreen", resourceRequestTag);
		GameObject boxInstance = Instantiate(mysteryBoxPrefab);
		MysteryBoxWinScreen mysteryBoxWinScreen = boxInstance.GetComponent<MysteryBoxWinScreen>();
		boxInstance.transform.parent = parent.transform;
		// Create is private, so Construct is the entry point; the long winAmount becomes a float
		// here.
		mysteryBoxWinScreen.Create(winAmount, onClose);
	}

	private void Create(float winAmount, Action onClose)
	{
		amountText.text = Tools.getNumericFormatString(winAmount);
		onComplete = onClose;
		closeButton.OnClick += OnCloseClick;
		m_winScreen.SetActive(false);
		
		SoundManager.sharedManager().stopSpinSound();
	}

	void Awake()
	{
		screen = GetComponent<Screen>();	
		// The win panel is switched on before the lookups, because GetComponentInChildren skips
		// inactive objects by default; Create hides the panel again afterwards.
		m_winScreen.SetActive(true);

		if (amountGameObject != null)
		{
			amountText = (ITextComponent)amountGameObject.GetComponentInChildren(typeof(ITextComponent));
		}

		// Replaces any serialized closeButton with the first tk2dUIItem found in the children.
		closeButton = GetComponentInChildren<tk2dUIItem>();
	}
	
	private void showWinScreenAnimation()
	{
		m_isAnimated = true;
		m_winScreenAnimationPlayed = true;
		m_currentTweenChain = new GoTweenChain();
		GoTween scaleTween = m_openTheBoxScreen.transform.scaleTo(0.4f, Vector3.zero);
		scaleTween.setOnCompleteHandler(t =>
		{
			m_openTheBoxScreen.SetActive(false);
			m_winScreen.SetActive(true);
			m_winScreen.transform.localScale = Vector3.zero;
			if (m_soundEffect != null)
			{
				SoundManager.sharedManager().playEffect(m_soundEffect);
			}
		} );
		scaleTween.easeType = GoEaseType.SineOut;
		m_currentTweenChain.append(scaleTween);

		GoTween scaleUpTween = m_winScreen.transform.scaleTo(0.4f, Vector3.one);
		scaleUpTween.easeType = GoEaseType.SineOut;
		m_currentTweenChain.append(scaleUpTween);
		
		m_currentTweenChain.setOnCompleteHandler(tween =>
		{
			m_isAnimated = false; 
		});
		m_currentTweenChain.play();
	}

	private void OnCloseClick()
	{
		
		// A tap during the reveal completes the chain at once; because the reveal now counts as
		// played, that same tap falls through to closing the screen.
		if (m_isAnimated)
		{
			m_currentTweenChain.complete(); //complete animation and re-click
			m_isAnimated = false;
		}

		if (!m_winScreenAnimationPlayed)
		{
			showWinScreenAnimation();
		}
		
		if (m_winScreenAnimationPlayed && !m_isAnimated)
		{
			screen.Close(() =>
			{
				if (onComplete != null)
				{
					SoundManager.sharedManager().playSpinSound();
					onComplete();
				}
			});
		} 
	}
}
}
