/*
 * Switches the gift sprite to its clicked image on press and back to its idle image when the gift
 * callback fails.
 */
using UnityEngine;

namespace MelriRia {
public class SlotMachineCasinoLobbyGiftScript : MonoBehaviour 
{
	public string giftClickedSpriteName;
	public string giftIdleSpriteName;
	public tk2dSprite giftSprite;

	public void onGiftPress()
	{
		giftSprite.SetSprite(giftClickedSpriteName);
	}

	public void onGiftCallbackFail()
	{
		giftSprite.SetSprite(giftIdleSpriteName);
	}
}
}
