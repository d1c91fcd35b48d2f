/*
 * Holds a coin pack button's ID and drives its display: a total-coins label that blanks a zero, a
 * price label in one of two formats, an optional sale indicator and a coin sprite.
 */
using System;
using UnityEngine;

public class OneClickCoinPackButton : MonoBehaviour
{
	public GameObject totalCoinsAmountTextObj;
	public GameObject DollarsTextObject;
	public SpriteRenderer coinSprite;

	public enum DollarsFormatting
	{
		DecimalPoint,
		RaisedDecimals
	}

	private ITextComponent totalCoinsAmountText;
	private ITextComponent dollarsText;

	public SpriteRenderer saleDisplayIndicator;
	public string coinPackID { get; private set; }

	public DollarsFormatting dollarsFormatting;

	/// <summary>
	/// The text components are looked up once here, so setDisplay and SetDollars depend on Awake
	/// having run.
	/// </summary>
	private void Awake()
	{
		totalCoinsAmountText = getTextComponent(totalCoinsAmountTextObj);
		dollarsText = getTextComponent(DollarsTextObject);
	}

	public void setSaleDisplaySprite(Sprite sprite)
	{
		if(saleDisplayIndicator != null)
		{
			saleDisplayIndicator.sprite = sprite;
		}
	}

	public void setCoinPackID(string coinPackID)
	{
		this.coinPackID = coinPackID;
	}

	public void setDisplay(string totalCoinsAmountText)
	{
		this.totalCoinsAmountText.text = returnEmptyIfZeroString(totalCoinsAmountText);
	}

	public void SetDollars(double dollars)
	{
		if(dollarsText != null)
		{
			if(dollarsFormatting == DollarsFormatting.DecimalPoint)
			{
				dollarsText.text = "$" + dollars;
			}
			else if(dollarsFormatting == DollarsFormatting.RaisedDecimals)
			{
				// Splits the value's default string form at the dot, e.g. 4.99 becomes
				// "$4<sup>99</sup>" and 5 becomes "$5<sup></sup>".
				string[] valueAndDecimals = dollars.ToString().Split(new[] { '.' });
				string value = string.Empty;
				string decimals = string.Empty;
				
				if(0 < valueAndDecimals.Length)
				{
					value = valueAndDecimals[0];
				}

				if(1 < valueAndDecimals.Length)
				{
					decimals = valueAndDecimals[1];
				}

				dollarsText.text = "$" + value + "<sup>" + decimals + "</sup>";
			}
		}
	}

	public void setImage(Texture2D coinTexture)
	{
		// A null texture leaves the current coin sprite unchanged.
		if(coinTexture != null)
		{
			coinSprite.sprite = Sprite.Create(coinTexture, new Rect(0,0, coinTexture.width, coinTexture.height), new Vector2(0.5f,0.5f));
		}
	}

	private ITextComponent getTextComponent(GameObject gameObject)
	{
		return (ITextComponent) gameObject.GetComponent(typeof (ITextComponent));
	}

	private string returnEmptyIfZeroString(string str)
	{
		// Only the exact string "0" is blanked; "00" or "0.0" are kept.
		if(str.Equals("0"))
		{
			return string.Empty;
		}
		else
		{
			return str;
		}
	}
}
