/*
 * Drives the Facebook gifting screen, which lists friend rows under a Gifts tab and a Requests
 * tab. Setup receives the friend list and a callback, and rows are built in batches of up to
 * fifteen as the user scrolls near the bottom. Each row press, or the gift-all and request-all
 * flow through a selection screen, turns into a gift type and a list of ids passed to the callback
 * while a loading overlay shows. The owner reports the outcome back through
 * onRequestSentSuccessfully, onRequestSentFailure or onRequestCancelled. ArrangeRows ends by
 * calling changeTab, so row layout changes also refresh which all-buttons and loading indicator
 * are visible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Facebook.Unity;


namespace MelriRia {
	[RequireComponent(typeof(Screen))]
	public class VegasFBGiftServiceScreen : MonoBehaviour {

		private Screen _screen;

		public GameObject ScrollContainer;
		public GameObject closeButton;

		public tk2dUIScrollableArea scrollableArea;

		[SerializeField] private tk2dUIItem m_GiftsTabButton;
		[SerializeField] private tk2dUIItem m_RequestsTabButton;

		[SerializeField] private tk2dUIItem m_GiftAllButton;
		[SerializeField] private tk2dUIItem m_RequestAllButton;

		[SerializeField]
		private GameObject GiftsTab;

		[SerializeField]
		private GameObject RequestTab;

		[SerializeField]
		private GameObject Loading;

		public GameObject SelectGiftsPrefab;

		private List<FBGiftFriend> m_FriendsList;
		private string m_LobbyTag;
		/// <summary>
		/// Sets how many rows' worth of length from the end of the content triggers the next batch
		/// in ScrollableArea_OnScroll.
		/// </summary>
		private int m_NumberToDisplay = 10;
		private int maxNumToPopulate = 15;
		/// <summary>
		/// This is the height of one row. Row positions and the scroll content length are multiples
		/// of it.
		/// </summary>
		private float MESSAGE_OFFSET = 100f;
		private List<FBGiftFriendGUI> displays = new List<FBGiftFriendGUI>();
		[SerializeField]
		private GameObject FriendDisplayPrefab;
		private Action<List<string>, FBGiftsService.GIFT_TYPE> m_OnGiftSelected;
		/// <summary>
		/// Index of the next friend to turn into a row. It advances by one row at a time and
		/// returns to 0 only in ClearScreen.
		/// </summary>
		private int m_LastFriendIndex = 0;

		public enum GIFT_CONTEXT {
			SEND,
			REQUEST
		}

		private GIFT_CONTEXT m_CurrentTab = GIFT_CONTEXT.SEND;
		
		void Awake() {
			_screen = this.GetComponent<Screen>();

			tk2dUIItem closeBtnComponent = closeButton.GetComponent<tk2dUIItem>();
			closeBtnComponent.OnClick += CloseButtonComponent_OnClick;

			m_GiftsTabButton.OnClick += onGiftsTabClicked;
			m_RequestsTabButton.OnClick += onRequestsTabClicked;

			m_GiftAllButton.OnClick += onAllClicked;
			m_RequestAllButton.OnClick += onAllClicked;

			// At this point the tab is unchanged, so the call only sets the visibility of the
			// loading indicator and the all-buttons. With no list yet, loading is hidden.
			changeTab(m_CurrentTab);
		}

		void changeTab(GIFT_CONTEXT tab)
		{
			// A list that is set but empty shows the loading indicator and hides both all-buttons.
			// A null list does not.
			if (m_FriendsList != null && m_FriendsList.Count == 0) {
				m_RequestAllButton.gameObject.SetActive(false);
				m_GiftAllButton.gameObject.SetActive(false);

				if (Loading != null)
				{
					Loading.SetActive(true);
				}
			} else {
				
				if (Loading != null)
				{
					Loading.SetActive(false);
				}
			}

			// Panels are swapped and rows are told about the change only when the tab actually
			// differs.
			if (m_CurrentTab != tab)
			{
				if(tab == GIFT_CONTEXT.REQUEST)
				{
					RequestTab.gameObject.SetActive(true);
					GiftsTab.gameObject.SetActive(false);
					m_GiftAllButton.gameObject.SetActive(false);

				}
				else if(tab == GIFT_CONTEXT.SEND)
				{	
					RequestTab.gameObject.SetActive(false);
					GiftsTab.gameObject.SetActive(true);
					m_GiftAllButton.gameObject.SetActive(true);
					m_RequestAllButton.gameObject.SetActive(false);
				}

				m_CurrentTab = tab;

				foreach (FBGiftFriendGUI display in displays)
				{
					display.onTabChanged(m_CurrentTab);
				}
			}


			// An all-button is shown only when at least one friend currently qualifies for that
			// action.
			if (tab == GIFT_CONTEXT.REQUEST) {
				if (m_FriendsList!= null && m_FriendsList.Count > 0 && CanRequestAll()) {
					m_RequestAllButton.gameObject.SetActive(true);
				} else {
					m_RequestAllButton.gameObject.SetActive(false);
				}
			} 
			if (tab == GIFT_CONTEXT.SEND) {
				if (m_FriendsList!= null && m_FriendsList.Count > 0 && CanGiftAll()) {
					m_GiftAllButton.gameObject.SetActive(true);
				} else {
					m_GiftAllButton.gameObject.SetActive(false);
				}
			} 
		}

		/// <summary>
		/// Clears the previous list first, then builds the first batch of rows from the new list.
		/// Each call adds one more scroll handler.
		/// </summary>
		public void Setup(List<FBGiftFriend> friendsList, Action<List<string>, FBGiftsService.GIFT_TYPE> onGiftSelected, string lobbyTag) {
			this.m_LobbyTag = lobbyTag;

			RemoveAllMessages();

			this.m_FriendsList = friendsList;

			PopulateMessages();

			m_OnGiftSelected = onGiftSelected;

			scrollableArea.OnScroll += ScrollableArea_OnScroll;
		}

		//Populate more players if at the bottom of the list
		private void ScrollableArea_OnScroll(tk2dUIScrollableArea scroll)
		{
			// With 15 rows the content is 1500 long. When the container's y passes 1500 - 10 * 100
			// = 1000, the next batch is built.
			if(scrollableArea.ContentLength - (m_NumberToDisplay * MESSAGE_OFFSET) < ScrollContainer.transform.localPosition.y)
			{
				PopulateMessages();
			}
		}

		private void CloseButtonComponent_OnClick() {
			this._screen.Close();
		}

		public void SetFriendsList(List<FBGiftFriend> friendsList) {
			this.m_FriendsList = friendsList;
		}

		/// <summary>
		/// Adds a single row and relays out the rows, without advancing m_LastFriendIndex.
		/// </summary>
		private void _inboxService_onMessageAdded(FBGiftFriend fbGiftFriend) {
			AddFriendRow(fbGiftFriend);
			ArrangeRows();
		}

		/// <summary>
		/// Each row starts in the current tab's mode and sends its coin and free-spin presses to
		/// this screen.
		/// </summary>
		private void AddFriendRow(FBGiftFriend fbGiftFriend) {
			if (Loading != null && Loading.activeInHierarchy) {
				Loading.SetActive(false);
			}

			GameObject friendDisplayObj = GameObject.Instantiate(FriendDisplayPrefab) as GameObject;
			friendDisplayObj.transform.parent = ScrollContainer.transform;
			
			FBGiftFriendGUI display = friendDisplayObj.GetComponent<FBGiftFriendGUI>();
			display.Setup(fbGiftFriend);
			display.onCoinsPressed += onCoinsSelected;
			display.onFreeSpinsPressed += onFreeSpinsSelected;
			display.onTabChanged(m_CurrentTab);
			displays.Add(display);	
		}
		
		/// <summary>
		/// Builds up to maxNumToPopulate rows from m_LastFriendIndex onward and stops at the end of
		/// the list. m_FriendsList must be set first.
		/// </summary>
		public void PopulateMessages() {

			for (int i = 0; i < maxNumToPopulate; i++) {
				if (m_LastFriendIndex < m_FriendsList.Count) {
					AddFriendRow (m_FriendsList [m_LastFriendIndex]);
					m_LastFriendIndex += 1;
				} else {
					break;
				}
			}

			ArrangeRows();
		}
		
		/// <summary>
		/// Destroys every row and resets the index, so the next PopulateMessages starts again from
		/// the first friend.
		/// </summary>
		public void ClearScreen() {
			if (displays == null) {
				return;	
			}
			
			foreach (FBGiftFriendGUI display in displays) {	
				GameObject.Destroy(display.gameObject);
			}

			m_LastFriendIndex = 0;
			
			displays.Clear();
			ArrangeRows();
		}

		private void RemoveAllMessages() {
			if (m_FriendsList == null) {
				return;
			}
			// Iterates over a copy because RemoveRow removes entries from m_FriendsList itself.
			// Changing a List while enumerating it throws.
			foreach (FBGiftFriend message in new List<FBGiftFriend>(m_FriendsList)) {	
				RemoveRow(message);
			}
			
			ArrangeRows();
		}
		
		/// <summary>
		/// Removes the entry from the data list only. Rows already built stay on screen.
		/// </summary>
		private void RemoveRow(FBGiftFriend friend) {
			if (m_FriendsList.Contains(friend)) {
				m_FriendsList.Remove(friend);
			}
		}		
		
		/// <summary>
		/// Stacks the rows downward from 0, so row i sits at y = -100 * i with the default offset.
		/// </summary>
		private void ArrangeRows() {
			for (int i = 0; i < displays.Count; i++) {
				Vector3 v = new Vector3(0, -MESSAGE_OFFSET, 0f);
				displays[i].transform.localPosition = v * i;
			}
			
			scrollableArea.ContentLength = MESSAGE_OFFSET * displays.Count;

			changeTab(m_CurrentTab);
		}

		void onGiftsTabClicked() {
			changeTab(GIFT_CONTEXT.SEND);
		}

		void onRequestsTabClicked() {
			changeTab(GIFT_CONTEXT.REQUEST);
		}

		/// <summary>
		/// A press on the Requests tab becomes REQUEST_COINS. The loading overlay, with a 60 second
		/// timeout, starts only when a callback is set.
		/// </summary>
		void onCoinsSelected(string fbid) {
			FBGiftsService.GIFT_TYPE type = FBGiftsService.GIFT_TYPE.COINS;
			string loadingMsg = "SENDING GIFT";
			if (m_CurrentTab == GIFT_CONTEXT.REQUEST) {
				type = FBGiftsService.GIFT_TYPE.REQUEST_COINS;
				loadingMsg = "REQUESTING GIFT";
			}
			if (m_OnGiftSelected != null) {
				LoadingManager.instance.startLoading(60f, loadingMsg, null);
				m_OnGiftSelected(new List<string>(){fbid}, type);
			}
		}

		void onFreeSpinsSelected(string fbid) {
			FBGiftsService.GIFT_TYPE type = FBGiftsService.GIFT_TYPE.FREESPINS;
			string loadingMsg = "SENDING GIFT";
			if (m_CurrentTab == GIFT_CONTEXT.REQUEST) {
				type = FBGiftsService.GIFT_TYPE.REQUEST_FREESPINS;
				loadingMsg = "REQUESTING GIFT";
			}
			if (m_OnGiftSelected != null) {
				LoadingManager.instance.startLoading(60f, loadingMsg, null);
				m_OnGiftSelected(new List<string>(){fbid}, type);
			}
		}

		/// <summary>
		/// Collects the friends who qualify for the current tab at the moment of the click. That
		/// list is captured and later sent with the gift type picked on the selection screen.
		/// </summary>
		void onAllClicked () {
			var recipients = new List<string>();
			var count = 0;
			foreach (FBGiftFriend friend in m_FriendsList) {
				var isGift = friend.CanSendGift();
				if (m_CurrentTab == GIFT_CONTEXT.REQUEST) {
					isGift = friend.CanRequest();
				}
				if (isGift) {
					recipients.Add(friend.FBID);
					count++;

				}
			}
		
			var selectGiftScreenObject = GameObject.Instantiate(SelectGiftsPrefab) as GameObject;
			var giftScreen = selectGiftScreenObject.GetComponent<FBGiftSelectionScreen>();
			var name = string.Format("GIFTING {0} FRIENDS", count);
			if (m_CurrentTab == GIFT_CONTEXT.REQUEST) {
				name = string.Format("REQUESTING {0} FRIENDS", count);
				giftScreen.isRequest = true;
			}
			giftScreen.Setup(name, (type) => {
				onSendAll(type, recipients);
			}, m_CurrentTab);
		}

		/// <summary>
		/// Hands the captured ids and the chosen type to the owner's callback, then shows the
		/// loading overlay.
		/// </summary>
		void onSendAll(FBGiftsService.GIFT_TYPE giftType, List<string> friendsIdList)
		{
			var text = "SENDING GIFTS";
			if (m_CurrentTab == GIFT_CONTEXT.REQUEST) {
				text = "REQUESTING GIFTS";
			}
			m_OnGiftSelected( friendsIdList, giftType );
			LoadingManager.instance.startLoading(60f, text, null);
		}

		/// <summary>
		/// Opens the confirmation screen from the lobby's resources, then refreshes the all-buttons
		/// against the friends' current state.
		/// </summary>
		void openSentSuccessfullyScreen(FBGiftsService.GIFT_TYPE type)
		{
			var screenPrefab = ResourceManager.sharedManager.LoadPrefab("FBGiftSentSuccessFullyScreen", m_LobbyTag);
			var screenObject = GameObject.Instantiate(screenPrefab) as GameObject;

			var screen = screenObject.GetComponent<FBGiftSentSuccessFullyScreen>();
			
			screen.Setup(type);

			changeTab(m_CurrentTab);
		}

		public void onRequestSentSuccessfully(FBGiftsService.GIFT_TYPE giftType) {
			LoadingManager.instance.stopLoading();
			openSentSuccessfullyScreen(giftType);
		}

		/// <summary>
		/// The failure and cancel paths only remove the loading overlay and open no screen.
		/// </summary>
		public void onRequestSentFailure(FBGiftsService.GIFT_TYPE giftType) {
			LoadingManager.instance.stopLoading();
		}


		public void onRequestCancelled() { 
			LoadingManager.instance.stopLoading();
		}

		/// <summary>
		/// Returns true as soon as any friend qualifies, and false for an empty list.
		/// </summary>
		public bool CanRequestAll() {
			foreach (FBGiftFriend friend in m_FriendsList) {
				if (friend.CanRequest()) {
					return true;
				}
			}
			return false;
		}

		public bool CanGiftAll() {
			foreach (FBGiftFriend friend in m_FriendsList) {
				if (friend.CanSendGift()) {
					return true;
				}
			}
			return false;
		}
	}
}
