using UnityEngine;

namespace MelriRia
{
	/**
	 * Using the `SpinButton` base component allows using both old "full" sprites and the new ones.
	 */
	public class RetroSpinButton : SpinButton
	{
		[SerializeField]
		tk2dSprite m_BtnSprite;

		/// <summary>
		/// Keeps m_BtnSprite in step with the auto-spin state that the base class tracks.
		/// </summary>
		public override void ShowAutoSpin() 
		{
			base.ShowAutoSpin();
			m_BtnSprite.SetSprite("Bt_spin-auto");
		}

		public override void StopAutoSpin() 
		{
			base.StopAutoSpin();
			m_BtnSprite.SetSprite("Bt_spin01");
		}


		public override void disableButton()
		{
			Tools.disableButton(UIButton, "Bt_spin00");
		}
		
		/// <summary>
		/// Re-enabling restores the sprite that matches the current auto-spin state, so the auto
		/// art stays while auto-spin runs.
		/// </summary>
		public override void enableButton()
		{
			if (isAutoSpinShown) {
				Tools.enableButton(UIButton, "Bt_spin-auto");
			} else {
				Tools.enableButton(UIButton, "Bt_spin01");
			}
		}
	}
}
