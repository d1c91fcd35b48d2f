/*
 * Shows the free-spins counter with a normal or gift background, plus a last-spin marker when
 * exactly one spin remains. The container is hidden in Awake and only shown by setFreeSpins with a
 * positive count. playAddedFreeSpinsAnimation runs the retrigger animation and sets the background
 * to match the gift state.
 */
using UnityEngine;

namespace MelriRia{
	public class VegasSlotsFreeSpinsContainer : MonoBehaviour, IFreeSpinsContainer 
	{
		public bool shouldHideSpinButton
		{
			get
			{
				return ShouldHideSpinButton;
			}
		}
		
		// Indicating whether or not to hide spin button when free spins are active upon game load
		public bool ShouldHideSpinButton = true;
		public bool shouldSetPosition = true;
		public GameObject freeSpinsTextObject;
		public GameObject lastSpinObject;
		private ITextComponent freeSpinsText;
		
		[SerializeField]
		private SpriteRenderer m_BackgroundSprite;
		
		[SerializeField]
		private SpriteRenderer m_LastSpinGiftSprite;
		
		[SerializeField]
		private SpriteRenderer m_BackgroundGiftSprite;
		
		private void Awake() 
		{
			this.gameObject.SetActive(false);
			freeSpinsText = this.freeSpinsTextObject.GetComponent<ITextComponent>();			
		}
		
		public void setPosition(Vector3 position) {
			if (this.shouldSetPosition)
			{
				this.gameObject.transform.position = position;
			}
		}

		public void playAddedFreeSpinsAnimation(int freeSpins, string machineTag, bool isGift)
		{
			if(freeSpins > 0)
			RetriggerAnimationScreen.Consturct (freeSpins, this.freeSpinsText.gameObject, machineTag);
			
			// Whatever the count, this selects the background for isGift and hides both last-spin
			// markers, leaving a later setFreeSpins to show one again.
			m_BackgroundGiftSprite.gameObject.SetActive(isGift);
			m_BackgroundSprite.gameObject.SetActive(!isGift);
			m_LastSpinGiftSprite.gameObject.SetActive(false);
			lastSpinObject.SetActive(false);
		}
		
		public void setFreeSpins(int freeSpins, bool isGift)
		{
			// At exactly one remaining spin, the marker matching isGift is shown: the gift sprite
			// for gifts, lastSpinObject otherwise. Any other count hides both.
			if(freeSpins == 1)
			{
				lastSpinObject.SetActive(!isGift);
				m_LastSpinGiftSprite.gameObject.SetActive(isGift);
			}
			else
			{
				m_LastSpinGiftSprite.gameObject.SetActive(false);
				lastSpinObject.SetActive(false);
			}
			
			// Zero or negative hides the whole container and leaves the backgrounds as they were,
			// ready for the next time it appears.
			if(0 < freeSpins)
			{
				this.gameObject.SetActive(true);
				m_BackgroundSprite.gameObject.SetActive(!isGift);
				m_BackgroundGiftSprite.gameObject.SetActive(isGift);
				freeSpinsText.text = freeSpins.ToString();								
			}
			else
			{
				this.gameObject.SetActive(false);	
			}
		}
	}
}
