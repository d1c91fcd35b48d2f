/*
 * The same translation flow as the ITextComponent variant, but for a tk2dTextMesh assigned in the
 * inspector, with an optional ScaledText sibling.
 */
using MelriRia;
using UnityEngine;

public class LocalisedText : MonoBehaviour, ILocalisedText
{
	public tk2dTextMesh localisedMesh;
	private string startValue;

	private ScaledText scaledText;
		
	// Use this for initialization
	void Awake()
	{
		startValue = localisedMesh.text;
		TranslateText ();

		scaledText = this.GetComponent<ScaledText>();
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
		ResourceManager.sharedManager.onLanguageChange -= new System.EventHandler(HandleOnChangeLanguage);
	}
	
	/// <summary>
	/// This replaces the lookup key, so later language changes translate the new text rather than
	/// the original.
	/// </summary>
	public void SetText(string newEnglishText)
	{
		startValue = newEnglishText;
		TranslateText();

		if (scaledText)
		{
			scaledText.ScaleText();
		}
	}

	void TranslateText()
	{
		string localizedText = LocalizationManager.sharedManager.GetTextValue(startValue);
		
		// A null or empty translation is treated as no entry, so the untranslated key text is
		// shown instead.
		if (string.IsNullOrEmpty(localizedText))
		{
			localisedMesh.text = startValue;
		}
		else
		{
			localisedMesh.text = localizedText;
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
