/*
 * Switches a TextMeshPro component's font and material to suit the loaded language: a CJK pair for
 * three language codes, a matching entry from irregularLanguages, or the Latin pair otherwise. The
 * choice is applied in Start and again on each language change while enabled, and an optional
 * IScaledText sibling is then asked to rescale.
 */
using System.Collections.Generic;
using MelriRia;
using UnityEngine;

public class LocalisedTextMeshProFont : MonoBehaviour
{
	public TMPro.TMP_FontAsset LatinFont;
	public Material LatinMaterial;

	public TMPro.TMP_FontAsset CJKFont;
	public Material CJKMaterial;	

	/// <summary>
	/// Entries are matched by exact, case-sensitive equality with the loaded language, and the
	/// first match wins.
	/// </summary>
	public List<IrregularLanguageTMPFontData> irregularLanguages = new List<IrregularLanguageTMPFontData>();

	private IScaledText scaledText;
	private TMPro.TextMeshPro _textMesh;

	void Start()
	{
		scaledText = (IScaledText)GetComponent(typeof(IScaledText));
		_textMesh = (TMPro.TextMeshPro)GetComponent(typeof(TMPro.TextMeshPro));
		
		setCorrectFont();
	}

	private void setCorrectFont()
	{
		if(isLanguageCJK())
		{
			// A null CJK font leaves the current font and material untouched; the material is
			// applied only together with a font.
			if(CJKFont != null)
			{
				_textMesh.font = CJKFont;
				
				if(CJKMaterial != null)
				{
					_textMesh.fontMaterial = CJKMaterial;
				}
			}
		}
		else
		{
			string lang = LocalizationManager.sharedManager.LoadedLanguage;
			IrregularLanguageTMPFontData fontData = getDataForLang(lang);
			
			if(fontData != null)
			{
				// Irregular entries assign both font and material even when either is null, unlike
				// the null-guarded CJK and Latin branches.
				_textMesh.font = fontData.font;
				_textMesh.fontMaterial = fontData.material;
			}
			else
			{
				if(LatinFont != null)
				{
					_textMesh.font = LatinFont;
				}
				
				
				if(LatinMaterial != null)
				{
					_textMesh.fontMaterial = LatinMaterial;
				}
			}		
		}
		
		if (scaledText != null)
		{
			scaledText.ScaleText();
		}
	}

	private void HandleOnChangeLanguage(object sender, System.EventArgs e)
	{
		setCorrectFont();
	}

	private void OnEnable()
	{
		ResourceManager.sharedManager.onLanguageChange += new System.EventHandler(HandleOnChangeLanguage);
	}

	private void OnDisable()
	{
		ResourceManager.sharedManager.onLanguageChange -= new System.EventHandler(HandleOnChangeLanguage);
	}
	
	private bool isLanguageCJK()
	{
		string lang = LocalizationManager.sharedManager.LoadedLanguage;
		// For example, "ja" selects the CJK pair, while any other code goes on to the
		// irregular-language lookup.
		return lang.Equals("ja")  || lang.Equals("zh-CHS") || lang.Equals("ko");
	}
	
	private IrregularLanguageTMPFontData getDataForLang(string lang)
	{
		foreach(IrregularLanguageTMPFontData data in irregularLanguages)
		{
			if(lang.Equals(data.langauge))
			{
				return data;
			}
		}
		
		return null;
	}
}
