/*
 * Shows the bonus win amount and closes when either its button or the back button is pressed.
 * Create loads the prefab by tag, instantiates it, stores the tag and the text component, and then
 * parents it. Start later plays the bonus sound using that same tag. BonusWin writes the formatted
 * amount into the label.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class WinBonusScreen : MonoBehaviour, IBackButtonListener
	{
		public delegate void closePressed();

		public tk2dUIItem m_CloseButton;

		public GameObject TextBonusWinObject;

		private ITextComponent m_TextBonusWin;

		private Screen screen;

		private string resourceRequestTag;

		public event closePressed onClosePressed;

		public void onBackButtonPress()
		{
			onClose();
		}

		public static WinBonusScreen Create(string resourceRequestTag, GameObject parent)
		{
			GameObject original = ResourceManager.sharedManager.LoadPrefab("WinBonusScreen", resourceRequestTag);
			GameObject gameObject = UnityEngine.Object.Instantiate(original);
			WinBonusScreen component = gameObject.GetComponent<WinBonusScreen>();
			component.Construct(resourceRequestTag);
			gameObject.transform.parent = parent.transform;
			return component;
		}

		private void Construct(string resourceRequestTag)
		{
			this.resourceRequestTag = resourceRequestTag;
			m_TextBonusWin = (ITextComponent)(object)TextBonusWinObject.GetComponent(typeof(ITextComponent));
		}

		private void Start()
		{
			screen = GetComponent<Screen>();
			m_CloseButton.OnClick += onClose;
			SoundManager.sharedManager().stopSpinSound();
			SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("bonuswin_sound", resourceRequestTag));
		}

		public long BonusWin
		{
			get
			{
				// Reads the value back by parsing the label text with long.Parse, so this throws
				// if the text is not a plain integer.
				return long.Parse(m_TextBonusWin.text);
			}
			set
			{
				m_TextBonusWin.text = Tools.getNumericFormatString(value);
				LogManager.sharedManager.Log(string.Format("updating bonus win : {0}", value));
			}
		}

		private void onClose()
		{
			screen.Close(delegate
			{
				// onClosePressed is invoked without a null check, so a handler must be subscribed
				// before the screen closes. The spin sound restarts after the handler runs.
				onClosePressed();
				SoundManager.sharedManager().playSpinSound();
			});
		}
	}
}
