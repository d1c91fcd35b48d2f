/*
 * Keeps the client's list of inbox messages in step with the server and claims them. PollInbox
 * fetches the server list, adds new messages and drops held ones the server no longer lists;
 * ClaimMessage asks the server to approve one message, applies its actions if approved and removes
 * it when the server gives a verdict. While a message is held, the service subscribes to each of
 * its actions and re-raises their balance, store, free spin and gift events as its own, and each
 * add or remove raises a count change plus an added or removed event. Setup must run before
 * polling or claiming, since both use the player and factory it sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class InboxService
	{
        /// <summary>
        /// DISAPPROVE means the server answered with approved false; INTERNET_FAILURE covers both a
        /// failed request and a reply without a boolean approved field.
        /// </summary>
        public enum CLAIM_FAILURE_STATES
        {
            DISAPPROVE,
            INTERNET_FAILURE
        }

        public event Action<InboxMessage> onMessageAdded;
        public event Action<InboxMessage> onMessageRemoved;
        public event Action<int> onMessageCountChange;
        public event Action<int, Vector3> onBalanceAdd;
        public event Action<int, int, List<string>> onFreeSpinsGiftAdd;
        public event Action<List<string>, FBGiftsService.GIFT_TYPE> onSendGift;
        public event Action OnOpenStore;

        private List<InboxMessage> _messages = new List<InboxMessage>();

        private Player _player;
        private InboxActionFactory _inboxActionFactory;

        private static InboxService _instance;
        public static InboxService instance
        {
            get
            {
                if (_instance == null)
                    _instance = new InboxService();

                return _instance;
            }
        }

        private InboxService()
        {
        }

        /// <summary>
        /// Needed before PollInbox or ClaimMessage: both build requests from _player, and parsing
        /// uses _inboxActionFactory.
        /// </summary>
        public void Setup(Player player)
        {
            _player = player;
            _inboxActionFactory = new InboxActionFactory();
        }

        public void PollInbox(Action onPollComplete)
        {
            ServerRequest sr = Reporter.getStandardServerRequestWithParameters(_player, new Dictionary<string, string> { { "action", "RECIEVE" } } );

            if (FacebookManager.instance.isLoggedIn())
                sr.addField("accessToken", FacebookManager.instance.getAccessToken());

            List<InboxMessage> messagesRecieved = new List<InboxMessage>();

            sr.sendRequest("getinbox.php", (ServerResponse www) =>
            {
                JSONObject response = new JSONObject(www.text);

                if (response.hasFieldOfType("messages", JSONObject.Type.ARRAY))
                {
                    JSONObject messages = response.GetField("messages");
                    foreach (JSONObject messageData in messages.list)
                    {
                        InboxMessage message = new InboxMessage(messageData, _inboxActionFactory);

                        // check if wasn't claimed before
                        if (!wasMessageClaimed(message))
                        {
                            // AddMessage skips ids already held, so an existing message keeps its
                            // original object while its id is still recorded as received.
                            AddMessage(message);
                            messagesRecieved.Add(message);
                        }
                    }

                    // Reconciles the inbox: any held message whose id is absent from this reply is
                    // removed. Example: held A and B, reply B and C, leaves B and C. A held
                    // message that the reply lists but that was already claimed is removed too.
                    // Removals are collected first because RemoveMessage changes _messages, which
                    // cannot be modified while it is being enumerated.
                    List<InboxMessage> messagesToRemove = new List<InboxMessage>();
                    foreach (InboxMessage message in this._messages)
                    {
                        InboxMessage recievedMessage = messagesRecieved.Find( x => x.id == message.id);
                        if (recievedMessage == null)
                            messagesToRemove.Add(message);
                    }

                    foreach (InboxMessage message in messagesToRemove)
                        RemoveMessage(message);
                }

                // Runs even when the reply has no messages array, in which case the held list is
                // left unchanged.
                onPollComplete();
            },
            (ServerResponse failure) =>
            {
                // A failed request empties the inbox and does not call onPollComplete.
                RemoveAllMessages();
            });
        }

        /// <summary>
        /// Ids of messages approved in this session; PollInbox skips them so a claimed message is
        /// not re-added if the server still lists it. The list lives only in memory and only grows.
        /// </summary>
        private List<string> claimedMessageIDs = new List<string>();

        private bool wasMessageClaimed(InboxMessage message)
        {
            if (claimedMessageIDs.Contains(message.id))
                return true;

            return false;
        }

        /// <summary>
        /// The Action_ handlers are attached to each held message's actions in AddMessage and
        /// re-raise those events to this service's subscribers.
        /// </summary>
        private void Action_OnOpenStore()
        {
            if (OnOpenStore != null)
                OnOpenStore();
        }

        private void Action_OnAddBalance(int balance, Vector3 position)
        {
            onBalanceAdd(balance, position);
        }

        private void Action_OnFreeSpinsAdd(int freeSpins, int bet, List<string> stages)
        {
            if (onFreeSpinsGiftAdd != null)
                onFreeSpinsGiftAdd(freeSpins, bet, stages);
        }

        private void Action_OnSendGift(List<string> recipients, FBGiftsService.GIFT_TYPE giftType)
        {
            onSendGift(recipients, giftType);
        }

        public int messageCount { get { return _messages.Count; } }

        public IEnumerable<InboxMessage> messages 
        {
            get 
            {
                return _messages;
            }
        }

        /// <summary>
        /// Counts messages, not actions: a message with several gift actions adds one. The two
        /// methods below follow the same rule for their types.
        /// </summary>
        public int getNumberOfGifts()
        {
            int numGifts = 0;

            foreach (InboxMessage message in messages)
            {
                if (message._messageActions.Exists(x => x.type == InboxActionType.INBOX_GIFT))
                    numGifts++;
            }

            return numGifts;
        }

        public int getNumberOfDiscounts()
        {
            int numDiscounts = 0;

            foreach (InboxMessage message in messages)
            {
                if (message._messageActions.Exists(x => x.type == InboxActionType.INBOX_DISCOUNT))
                    numDiscounts++;
            }

            return numDiscounts;
        }
        
        public int getNumberOfFBGifts()
        {
            int numGifts = 0;
            
            foreach (InboxMessage message in messages)
            {
                if (message._messageActions.Exists(x => x.type == InboxActionType.INBOX_FB_GIFT))
                    numGifts++;
            }
            
            return numGifts;
        }

        public InboxMessage getMessageByID(string id)
        {
            foreach (InboxMessage message in messages)
            {
                if (message.id == id)
                    return message;
            }

            return null;
        }

        /// <summary>
        /// Duplicates by id are ignored without raising events; otherwise the count event fires
        /// before onMessageAdded.
        /// </summary>
        private void AddMessage(InboxMessage message)
        {
            InboxMessage existingMessage = _messages.Find(x => x.id == message.id);
            if (existingMessage == null)
            {
                _messages.Add(message);

                foreach (IInboxAction action in message._messageActions)
                {
                    action.OnAddBalance += Action_OnAddBalance;
                    action.OnOpenStore += Action_OnOpenStore;
                    action.OnFreeSpinsAdd += Action_OnFreeSpinsAdd;
                    action.OnSendGift += Action_OnSendGift;
                }

                if (onMessageCountChange != null)
                    onMessageCountChange(messageCount);
                if (onMessageAdded != null)
                    onMessageAdded(message);
            }
        }

        /// <summary>
        /// Messages not in the list are ignored; for held ones the handlers are detached before
        /// removal, and the count event fires before onMessageRemoved.
        /// </summary>
        private void RemoveMessage(InboxMessage message)
        {
            if (_messages.Contains(message))
            {
                // unregister actions to prevent memory leaks
                foreach (IInboxAction action in message._messageActions)
                {
                    action.OnAddBalance -= Action_OnAddBalance;
                    action.OnOpenStore -= Action_OnOpenStore;
                    action.OnFreeSpinsAdd -= Action_OnFreeSpinsAdd;
                    action.OnSendGift -= Action_OnSendGift;
                }

                _messages.Remove(message);

                if (onMessageCountChange!= null)
                    onMessageCountChange(messageCount);
                if (onMessageRemoved != null)
                    onMessageRemoved(message);
            }
        }

        private void RemoveAllMessages()
        {
            // Copies the list first because each RemoveMessage call shrinks _messages.
            List<InboxMessage> messagesToRemove = new List<InboxMessage>();
            messagesToRemove.AddRange(messages);

            foreach (InboxMessage message in messagesToRemove)
            {
                RemoveMessage(message);
            }
        }

        /// <summary>
        /// Ids whose claim request is still awaiting a reply; both reply handlers remove the id
        /// before doing anything else.
        /// </summary>
        List<string> claimsInProgress = new List<string>(); 

        /// <summary>
        /// Returns without calling either callback when the message is not held or a claim for its
        /// id is pending, so a repeated call sends only one request.
        /// </summary>
        public void ClaimMessage(InboxMessage message, Action onClaimComplete,  Action<CLAIM_FAILURE_STATES, string> onClaimFailed)
        {
            if (!_messages.Contains(message) || claimsInProgress.Contains(message.id))
                return;

            ServerRequest sr = Reporter.getStandardServerRequestWithParameters(_player, new Dictionary<string, string> {{"action", "CLAIM"}, {"message_id", message.id}, {"message_type", message.type}});

            claimsInProgress.Add(message.id);

            sr.sendRequest("getinbox.php", (ServerResponse www) =>
            {
                claimsInProgress.Remove(message.id);

                JSONObject response = new JSONObject(www.text);

                if (response.hasFieldOfType("approved", JSONObject.Type.BOOL))
                {
                    bool isApproved = response.GetField("approved").b;
                    string reason = string.Empty;

                    if (response.GetField("reason") != null)
                        reason = response.GetField("reason").str;

                    if (isApproved)
                    {
                        // ApplyActions runs before RemoveMessage, while this service's handlers
                        // are still attached to the message's actions. The id is recorded last so
                        // later polls skip the message.
                        message.ApplyActions();

                        onClaimComplete();

                        RemoveMessage(message);

                        claimedMessageIDs.Add(message.id);
                    }
                    else
                    {
                        // A refused message is dropped locally; reason stays empty when the reply
                        // has no reason field.
                        RemoveMessage(message);
                        onClaimFailed(CLAIM_FAILURE_STATES.DISAPPROVE, reason);
                    }
                }
                else
                {
                    LogManager.sharedManager.LogError("InboxService:: failed to claim message, malformed response");
                    // A reply without a boolean approved field is treated like a network failure,
                    // and the message stays in the inbox for another claim.
                    onClaimFailed(CLAIM_FAILURE_STATES.INTERNET_FAILURE, string.Empty);
                }

            },
            (ServerResponse response) =>
            {
                claimsInProgress.Remove(message.id);
                LogManager.sharedManager.LogError("InboxService:: failed to claim message, error reciving response");
                onClaimFailed(CLAIM_FAILURE_STATES.INTERNET_FAILURE, string.Empty);
            });
        }
    }
}
