/*
 * Serializable record pairing a language code with the TextMeshPro font asset and material to use
 * for it, so entries can be edited in an inspector list.
 */
using System;
using UnityEngine;

[System.Serializable]
public class IrregularLanguageTMPFontData {
	public string langauge;
	public TMPro.TMP_FontAsset font;
	public Material material;

	public IrregularLanguageTMPFontData(){}

	public IrregularLanguageTMPFontData(string langauge, TMPro.TMP_FontAsset font, Material material)
	{
		this.langauge = langauge;
		this.font = font;
		this.material = material;
	}
}
