using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// One inbox message from the server: its id, type and text, and the actions built from its
	/// "actions" array. Action types the factory does not know are left out.
	/// </summary>
	public class InboxMessage
	{
		public string id { get; private set; }
		public string type { get; private set; }
		public string text { get; private set; }
		public List<IInboxAction> _messageActions = new List<IInboxAction>();

		public InboxMessage(JSONObject messageData, InboxActionFactory inboxActionFactory)
		{
			id = messageData.GetField("id").str;
			type = messageData.GetField("type").str;
			text = messageData.GetField("text").str;
			foreach (JSONObject actionData in messageData.GetField("actions").list)
			{
				IInboxAction action = inboxActionFactory.createInboxAction(actionData);
				if (action != null)
					_messageActions.Add(action);
			}
		}

		public void RegisterMessageDisplay(InboxMessageDisplay messageDisplay)
		{
			foreach (IInboxAction action in _messageActions)
				action.RegisterMessageDisplay(messageDisplay);
		}

		public void ApplyActions()
		{
			foreach (IInboxAction action in _messageActions)
				action.ApplyAction();
		}
	}
}
