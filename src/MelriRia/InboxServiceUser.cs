using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// The inbox screen: Setup lists the service's messages, one row each, and a row's claim asks
	/// the service to claim that message. A claimed or refused message's row goes away; a claim
	/// that could not reach the server is explained in an alert and can be tried again.
	/// </summary>
	[RequireComponent(typeof(Screen))]
	public class InboxServiceUser : MonoBehaviour
	{
		public enum INBOX_OPEN_CONTEXT
		{
			LOBBY,
			SETTINGS
		}

		public GameObject messageDisplayPrefab;
		public Transform messagesParent;
		public float rowHeight = 100f;
		public tk2dUIItem closeButton;

		private InboxService inboxService;

		public void Setup(InboxService inboxService, INBOX_OPEN_CONTEXT openContext)
		{
			this.inboxService = inboxService;
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("INBOX_OPEN", new Dictionary<string, string> { { "context", openContext.ToString() } });
			closeButton.OnClick += () => GetComponent<Screen>().Close(() => { });
			int row = 0;
			foreach (InboxMessage message in inboxService.messages)
			{
				InboxMessageDisplay display = ((GameObject)Instantiate(messageDisplayPrefab)).GetComponent<InboxMessageDisplay>();
				display.transform.parent = messagesParent;
				display.transform.localPosition = new Vector3(0f, -rowHeight * row++, 0f);
				InboxMessage rowMessage = message;
				display.Show(rowMessage, () => claim(rowMessage, display));
			}
		}

		private void claim(InboxMessage message, InboxMessageDisplay display)
		{
			inboxService.ClaimMessage(message, () => Destroy(display.gameObject), (failure, reason) => {
				if (failure == InboxService.CLAIM_FAILURE_STATES.DISAPPROVE)
					Destroy(display.gameObject);
				else
					display.claimButton.enabled = true;
				DialogManager.sharedManager().displayAlert("Inbox", string.IsNullOrEmpty(reason) ? "Could not claim this message, please try again later" : reason, "OK", string.Empty);
			});
		}
	}
}
