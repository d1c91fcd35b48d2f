/*
 * Translates the text of a sibling component implementing ITextComponent, using the text present
 * at Awake as the lookup key and translating again whenever the language changes while enabled.
 * SetText replaces the key and then asks an optional IScaledText sibling to rescale.
 */
using MelriRia;
using UnityEngine;

public class LocalisedITextComponent : MonoBehaviour, ILocalisedText
{
	private ITextComponent localisedMesh;
	private string startValue;

	private IScaledText scaledText;
		
	// Use this for initialization
	void Awake()
	{
		localisedMesh = (ITextComponent)GetComponent(typeof(ITextComponent));		
		startValue = localisedMesh.text;
		TranslateText ();

		// This is fetched after the first TranslateText, so the initial text is not rescaled here.
		scaledText = (IScaledText)GetComponent(typeof(IScaledText));
	}

	void OnEnable()
	{
		ResourceManager.sharedManager.onLanguageChange += new System.EventHandler(HandleOnChangeLanguage);
	}

	private void HandleOnChangeLanguage(object sender, System.EventArgs e)
	{
		TranslateText();
	}

	void OnDisable()
	{
		// Removal works even though a new delegate is created, because delegates compare equal by
		// target and method.
		ResourceManager.sharedManager.onLanguageChange -= new System.EventHandler(HandleOnChangeLanguage);
	}

	void TranslateText()
	{
		string localizedText = LocalizationManager.sharedManager.GetTextValue(startValue);

		if(localisedMesh != null)
		{
			if (string.IsNullOrEmpty(localizedText))
			{
				localisedMesh.text = startValue;
			}
			else
			{
				localisedMesh.text = localizedText;
			}
		}
		else
		{
			LogManager.instance.LogWarnning("Could not translate no text component found", gameObject);
		}
	}
	
	public void SetText(string newEnglishText)
	{
		startValue = newEnglishText;
		TranslateText();

		if (scaledText != null)
		{
			scaledText.ScaleText();
		}
	}
	
	GameObject ILocalisedText.gameObject {
		get {
			return gameObject;
		}
	}

	Transform ILocalisedText.transform {
		get {
			return transform;
		}
	}
}
