using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The inbox row that shows one message and its claim button; the message's actions read the
	/// row's position to start their coin animation from it.
	/// </summary>
	public class InboxMessageDisplay : MonoBehaviour
	{
		public GameObject messageTextObject;
		public tk2dUIItem claimButton;

		public void Show(InboxMessage message, Action onClaim)
		{
			((ITextComponent)messageTextObject.GetComponent(typeof(ITextComponent))).text = message.text;
			message.RegisterMessageDisplay(this);
			claimButton.OnClick += () => {
				claimButton.enabled = false;
				onClaim();
			};
		}
	}
}
