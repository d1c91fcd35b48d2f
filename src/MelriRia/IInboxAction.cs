/*
 * Defines the three inbox action kinds and what every inbox action exposes: its kind, a step that
 * applies it, and a hook for its message display. It also declares four events, one each for
 * adding balance at a screen position, opening the store, adding free spins, and sending a gift to
 * a list of ids.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public enum InboxActionType
	{
	    INBOX_GIFT,
	    INBOX_DISCOUNT,
	    INBOX_FB_GIFT
	}


	public interface IInboxAction
	{
		void ApplyAction();
		void RegisterMessageDisplay(InboxMessageDisplay messageDisplay);
		InboxActionType type{get;}
		event Action<int, Vector3> OnAddBalance;
		event Action OnOpenStore;
		event Action<int, int, List<string>> OnFreeSpinsAdd;
		event Action<List<string>, FBGiftsService.GIFT_TYPE> OnSendGift;
	}
}
