/*
 * Shows the number of free spins a scatter win awarded and closes on its button or the back
 * button. Construct takes the machine tag, the text component, the completion callback and the
 * win, and writes the win amount cast to int as FreeSpins. Start then plays the scatter sound
 * looked up by that tag.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class WinScatterScreen : MonoBehaviour, IBackButtonListener, IScatterWinScreen
	{
		public Action onClosePressed;

		public tk2dUIItem m_CloseButton;

		public GameObject TextFreeSpinsObject;

		private ITextComponent m_TextFreeSpins;

		private Screen screen;

		private string resourceRequestTag;

		private bool hasScatterSound;

		private Action m_onComplete;

		private IWin m_win;
		public void onBackButtonPress()
		{
			onClose();
		}

		public void Construct(MachineSettings machineSettings, IWin win, Action onComplete)
		{
			resourceRequestTag = machineSettings.MACHINE_TAG;
			hasScatterSound = machineSettings.HAS_SCATTER_SOUND;
			m_TextFreeSpins = (ITextComponent)(object)TextFreeSpinsObject.GetComponent(typeof(ITextComponent));
			m_onComplete = onComplete;
			m_win = win;
			FreeSpins = (int)win.getWinAmount();
		}

		private void Start()
		{
			screen = GetComponent<Screen>();
			m_CloseButton.OnClick += onClose;
			SoundManager.sharedManager().stopSpinSound();
			SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("scatterwin_sound", resourceRequestTag));
		}

		public int FreeSpins
		{
			get
			{
				// Reads the count back by parsing the label text with int.Parse.
				return int.Parse(m_TextFreeSpins.text);
			}
			set
			{
				m_TextFreeSpins.text = value.ToString();
			}
		}

		private void onClose()
		{
			screen.Close(delegate
			{
				if (onClosePressed != null)
				{
					onClosePressed();
				}
				SoundManager.sharedManager().playSpinSound();
			});
			// m_onComplete is called right after the close is requested, not from the close
			// callback where onClosePressed runs.
			if (m_onComplete != null)
			{
				m_onComplete();
			}
		}

		private void Update()
		{
		}
	}
}
