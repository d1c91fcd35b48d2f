/*
 * A button that starts disabled. EnableButton subscribes the click and turns the tk2dUIItem on. A
 * press calls onClick and then disables the button again, so each enable allows one press.
 */
using UnityEngine;

namespace MelriRia
{
	public class GambleButton : MonoBehaviour
	{
		public System.Action onClick;
		public tk2dUIItem UIButton;

		void Start()
		{
			DisableButton();
		}

		protected virtual void RegisterButtonEvents()
		{
			UIButton.OnClick += gamblePressed;
		}

		protected virtual void UnRegisterButtonEvents()
		{
			UIButton.OnClick -= gamblePressed;
		}

		protected virtual void gamblePressed()
		{
			onClick();
			DisableButton();
		}

		public virtual void EnableButton()
		{
			RegisterButtonEvents();
			UIButton.enabled = true;
		}

		public virtual void DisableButton()
		{
			UnRegisterButtonEvents();
			UIButton.enabled = false;
		}
	}
}
