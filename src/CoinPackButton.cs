/*
 * Backs one coin-pack entry in the store: it keeps the pack ID that the store reads back on click,
 * shows or hides the selection marker, and fills four text meshes.
 */
using UnityEngine;

public class CoinPackButton : MonoBehaviour {

	public tk2dTextMesh coinAmountText;
	public tk2dTextMesh percentText;
	public tk2dTextMesh totalCoinsText;
	public tk2dTextMesh priceText;
	public GameObject selector;
	public string coinPackID { get; private set; }

	public void setCoinPackID(string coinPackID)
	{
		this.coinPackID = coinPackID;
	}

	public void setIsSelected(bool isSelected)
	{
		if (isSelected)
		{
			selector.gameObject.SetActive(true);
		}
		else
		{
			selector.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Strings are written as given; formatting such as "$" or "%" is done by the caller.
	/// </summary>
	public void setDisplay(string coinAmountText, string percentText, string totalCoinsText, string priceText)
	{
		this.coinAmountText.text = coinAmountText;
		this.percentText.text = percentText;
		this.totalCoinsText.text = totalCoinsText;
		this.priceText.text = priceText;
	}
}
