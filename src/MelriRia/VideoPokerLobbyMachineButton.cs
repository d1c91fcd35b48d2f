using UnityEngine;
using System;

namespace MelriRia
{
	public class VideoPokerLobbyMachineButton : MonoBehaviour
	{

		public tk2dUIItem	button;							// Button visuals
		public string		machineName;					// Machine name this button will forward
		public Action<string> onMachinePress;		// Callback to call when this button is pressed

		string				lockedString;
		tk2dSprite			m_themeSprite;
		// Unity API
		void Awake()
		{
			// Pressing calls onMachinePress with no null check, so the lobby must set it before
			// any press.
			button.OnClick += onButtonPress;
			m_themeSprite = GetComponentInChildren<tk2dSprite>();

			button.enabled = true;
			// Only the alpha is reset to fully opaque; the sprite's colour is kept.
			m_themeSprite.color = new Color(m_themeSprite.color.r,
			                                m_themeSprite.color.g,
			                                m_themeSprite.color.b,
			                                1f);
		}
		
		// Button callbacks
		void onButtonPress()
		{
			// Push to machine click callback
			onMachinePress(machineName);
		}

		/// <summary>
		/// May need this to grey out the stage
		/// </summary>
		/// <param name="lockedString">Locked string.</param>
		public void init(string lockedString)
		{
			this.lockedString   = lockedString;
		}

		public void setButtonStatus(bool enabled)
		{
			button.enabled = enabled;
		}

		void ShowMachineLockedPopup()
		{

		}

		void OnMachineLockedPopupClose()
		{
			button.enabled = true;

		}
		
		/// <summary>
		/// Runs the enter animation.
		/// This function will run a pop out animation, make sure to call RunPopInAnimate when you want to close.
		/// </summary>
		public void RunPopOutAnimation()
		{
			// Starts from zero scale, overshoots to 1.05, dips to 0.95 and settles at 1, each step
			// 0.15 s.
			gameObject.transform.localScale = Vector3.zero;

			GoTweenChain chain = new GoTweenChain();
			chain.append(gameObject.transform.scaleTo(0.15f, new Vector3(1.05f, 1.05f, 1.0f),false));
			chain.append(gameObject.transform.scaleTo(0.15f, new Vector3(0.95f, 0.95f, 1.0f),false));
			chain.append(gameObject.transform.scaleTo(0.15f, new Vector3(1.0f, 1.0f, 1.0f),false));
			chain.play();
		}
		
		/// <summary>
		/// Runs the enter animation.
		/// </summary>
		public void RunPopInAnimation()
		{
			// Swells to 1.05 then shrinks to zero, leaving the button invisible but still active.
			GoTweenChain chain = new GoTweenChain();
			chain.append(gameObject.transform.scaleTo(0.15f, new Vector3(1.05f, 1.05f, 1.0f),false));
			chain.append(gameObject.transform.scaleTo(0.15f, Vector3.zero,false));
			chain.play();
		}
        void OnDestroy()
        {
            button.OnClick -= onButtonPress;
        }
    }
}
