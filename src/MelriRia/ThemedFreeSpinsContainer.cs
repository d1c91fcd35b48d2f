/*
 * Shows a free-spins counter that stays hidden until setFreeSpins gets a positive count, and plays
 * a retrigger animation on its text when spins are added.
 */
using UnityEngine;

namespace MelriRia{
	public class ThemedFreeSpinsContainer : MonoBehaviour, IFreeSpinsContainer
	{
		/// <summary>
		/// Exposes the serialized field through the interface's read-only property.
		/// </summary>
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
		private ITextComponent freeSpinsText;

		private void Awake() 
		{
			// setFreeSpins and playAddedFreeSpinsAnimation rely on Awake having run, because
			// freeSpinsText is only assigned here.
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
            if (freeSpins > 0)
			    RetriggerAnimationScreen.Consturct (freeSpins, this.freeSpinsText.gameObject, machineTag);
		}
		
		public void setFreeSpins(int freeSpins,bool isGift)
		{			
			// Zero or negative counts hide the container; isGift has no effect on this theme.
			if(0 < freeSpins)
			{
				this.gameObject.SetActive(true);
				freeSpinsText.text = freeSpins.ToString();								
			}
			else
			{
				this.gameObject.SetActive(false);	
			}
		}
	}
}
