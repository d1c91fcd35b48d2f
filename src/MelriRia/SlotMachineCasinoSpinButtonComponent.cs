/*
 * Swaps the spin button's sprite for the same-named sprite in the autospin collection when
 * autospin shows, and back to the regular collection when it stops. Start assigns the SpinButton
 * callbacks that do this.
 */
using UnityEngine;

namespace MelriRia {
public class SlotMachineCasinoSpinButtonComponent : MonoBehaviour
{
	public tk2dSpriteCollectionData autospinCollection;
	public tk2dSpriteCollectionData regularCollection;

	tk2dSprite buttonSprite;
	SpinButton spinButton;

	void Start()
	{
		spinButton = GetComponent<SpinButton>();
		buttonSprite = GetComponentInChildren<tk2dSprite>();
		spinButton.onShowAutoSpin = onShowAutoSpin;
		spinButton.onStopAutoSpin = onStopAutoSpin;
	}

	void onShowAutoSpin()
	{
		buttonSprite.SetSprite(autospinCollection, buttonSprite.CurrentSprite.name);
	}

	void onStopAutoSpin()
	{
		buttonSprite.SetSprite(regularCollection, buttonSprite.CurrentSprite.name);
	}
}
}
