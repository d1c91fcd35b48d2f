/*
 * Drives one coin-pack tile in the horizontal store. It resolves text components from assigned
 * GameObjects, fills the coin, bonus, total and price labels, and can crossfade from the plain
 * coin amount to a pair of discount labels. The pack ID set from outside identifies the pack the
 * tile stands for, and the store reads the tile's position to place its selection bar. The
 * discount labels start hidden in Awake, so ShowDiscount only fills their text and
 * showDiscountTransitionAnimation reveals them later.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using System.Linq;

public class HorizontalCoinPackButton : MonoBehaviour
{
	/// <summary>
	/// Each GameObject field is paired with an ITextComponent resolved from it in Awake; an
	/// unassigned object leaves its component null, and setDisplay skips null labels.
	/// </summary>
	public GameObject coinAmountTextObj;
	private ITextComponent coinAmountText;
	public GameObject freeCoinsTextObj;
	private ITextComponent freeCoinsText;
	public GameObject totalCoinsTextObj;
	private ITextComponent totalCoinsText;
	public GameObject priceTextObj;
	private ITextComponent priceText;
	
	public GameObject discountTotalCoinsTextObj;
	private ITextComponent discountTotalCoinsText;
	public GameObject previousTotalCoinsTextObj;
	private ITextComponent previousTotalCoinsText;

	public SpriteRenderer displayOption;

	public string coinPackID { get; private set; }

	private void Awake()
	{
		coinAmountText = getTextComponent(coinAmountTextObj);
		freeCoinsText = getTextComponent(freeCoinsTextObj);
		totalCoinsText = getTextComponent(totalCoinsTextObj);
		priceText = getTextComponent(priceTextObj);
		discountTotalCoinsText = getTextComponent(discountTotalCoinsTextObj);
		previousTotalCoinsText = getTextComponent(previousTotalCoinsTextObj);
		// Hidden until showDiscountTransitionAnimation activates them in its tweens' onBegin
		// callbacks.
		if(discountTotalCoinsTextObj != null)
		{
			discountTotalCoinsTextObj.SetActive(false);
		}

		if(previousTotalCoinsTextObj != null)
		{
			previousTotalCoinsTextObj.SetActive(false);
		}
	}

	public void setCoinPackID(string coinPackID)
	{
		this.coinPackID = coinPackID;
	}

	public void setDisplayOptionSprite(Sprite displayOptionSprite)
	{
		if(displayOption != null)
			displayOption.sprite = displayOptionSprite;
	}


	public Vector3 getPositionForSelectionBar()
	{
		return gameObject.transform.position + new Vector3(0f, 0f, -1f); // 1z up = bar closer to camera
	}

	public void ShowDiscount(string previousCoins, string newCoins)
	{
		discountTotalCoinsText.text = newCoins;
		previousTotalCoinsText.text = previousCoins;
	}

	public IEnumerator showDiscountTransitionAnimation()
	{
		GoTween coinsAmountHideTween = Go.to(coinAmountTextObj.GetComponent<TextMeshPro>(), 0.5f, new GoTweenConfig().colorProp("color", Color.clear).onComplete(delegate(AbstractGoTween t) {coinAmountTextObj.SetActive(false);}));
		Go.from(discountTotalCoinsTextObj.GetComponent<TextMeshPro>(), 0.5f, new GoTweenConfig().colorProp("color", Color.clear).onBegin(delegate(AbstractGoTween t){ discountTotalCoinsTextObj.SetActive(true);}));
		Go.from(previousTotalCoinsTextObj.GetComponent<TextMeshPro>(), 0.5f, new GoTweenConfig().colorProp("color", Color.clear).onBegin(delegate(AbstractGoTween t){ previousTotalCoinsTextObj.SetActive(true);}));
		// The coroutine waits only for the 0.5 s hide tween; the two fade-ins last just as long
		// but are not awaited.
		yield return StartCoroutine(coinsAmountHideTween.waitForCompletion());

	}

	public void setDisplay(string coinAmountText, string freeCoinsText, string totalCoinsText, string priceText)
	{
		// Only the coin and bonus labels are blanked for an exact "0"; the total and price are
		// shown as given.
		if(this.coinAmountText != null) this.coinAmountText.text = returnEmptyIfZero(coinAmountText);
		if(this.freeCoinsText != null) this.freeCoinsText.text = returnEmptyIfZero(freeCoinsText);
		if(this.totalCoinsText != null) this.totalCoinsText.text = totalCoinsText;
		if(this.priceText != null) this.priceText.text = priceText;
	}

	private static ITextComponent getTextComponent(GameObject gameObject)
	{
		if(gameObject != null)
		{
			return (ITextComponent)gameObject.GetComponent(typeof(ITextComponent));
		}
		return null;
	}

	private string returnEmptyIfZero(string str)
	{
		// Only the exact string "0" is blanked; "00" or a formatted "0.0" passes through
		// unchanged.
		if(string.Equals("0", str))
		{
			str = string.Empty;
		}
		return str;
	}
}
