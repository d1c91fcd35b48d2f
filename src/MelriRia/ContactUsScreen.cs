/*
 * Validates a three-field support form (name, email, message) and posts it, with the collected
 * logs, to the server. Fields are checked in order, and the first empty or invalid one is marked
 * red and its instructions are shown. The canSend flag blocks repeat submissions until a send
 * fails. Each frame, Update clears the red marking on whichever field has focus and refreshes the
 * character counter. Once the screen's slide-in has finished, Update also lifts the graphics layer
 * as the message grows. setSupportFormData must supply the player before a send, because the
 * request is built from it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace MelriRia
{
	[RequireComponent (typeof(Screen))]
	public class ContactUsScreen : MonoBehaviour
	{
		public tk2dUIItem supportButton;
		public tk2dUIItem closeButton;
		
		public tk2dTextMesh characterCounter;
		
		public tk2dUITextInput textinputName;
		public tk2dUITextInput textinputEmail;
		public tk2dUITextInput textinputContent;
		
		public GameObject nameInstructions;
		public GameObject emailInsturctions;
		public GameObject messageInstructions;
		public GameObject graphicsLayer;

		public delegate void onSupportDelegate(string Name, string Email, string Message);

		private Screen screen;
		/// <summary>
		/// Resting position recorded when the slide-in ends; Update always offsets from it, so the
		/// position never accumulates across frames.
		/// </summary>
		private Vector3 startLocation;
		/// <summary>
		/// Stays false until the slide-in finishes, so Update neither moves the layer mid-animation
		/// nor uses an unset startLocation.
		/// </summary>
		private bool MoveWindow;

		public string resourceTag;

		private IPlayer player;
		/// <summary>
		/// Cleared when a request starts and restored only in the failure callback; on success the
		/// screen closes instead.
		/// </summary>
		private bool canSend = true;

		// Use this for initialization
		void Start ()
		{
			screen = GetComponent<Screen> ();
			
			this.supportButton.OnClick += this.onSupport;
			this.closeButton.OnClick += this.onClose;
			// The layer's start position is taken only after the slide-in animation, not here in
			// Start, because it is still moving at this point.
			this.screen.onFinishSlideIn += this.onFinishSlideInSetLocation;
		}

		public void setSupportFormData (IPlayer player)
		{
			this.player = player;
		}

		private void onFinishSlideInSetLocation ()
		{
			MoveWindow = true;
			startLocation = graphicsLayer.transform.position;
		}
		
		private void onSupport ()
		{
			if (canSend) { //for extreme case where player spam taps the button to send the form more than once, prevent that in advance...
				// Only the first failing field is flagged per tap; the user must fix it and tap
				// again to see the next problem.
				if (string.Empty.Equals (textinputName.Text)) {
					textinputName.unSelectedStateGO.GetComponent<SpriteRenderer> ().color = Color.red;
					nameInstructions.SetActive (true);
				} else if (string.Empty.Equals (textinputEmail.Text) || !Regex.Match (textinputEmail.Text, @"^[A-Z0-9._%+-]+@[A-Z0-9.-]+\.[A-Z]{2,}$", RegexOptions.IgnoreCase).Success) {
					textinputEmail.unSelectedStateGO.GetComponent<SpriteRenderer> ().color = Color.red;
					emailInsturctions.SetActive (true);
					// The rejected address is wiped so the user types it afresh.
					textinputEmail.Text = string.Empty;
				} else if (string.Empty.Equals (textinputContent.Text)) {
					textinputContent.unSelectedStateGO.GetComponent<SpriteRenderer> ().color = Color.red;
					messageInstructions.SetActive (true);
				} else {
					// Cleared before the request goes out, so taps while it is in flight hit the
					// warning branch.
					canSend = false;
					onSupport (textinputName.Text, textinputEmail.Text, textinputContent.Text);
	            }
	        } else {
	        	LogManager.sharedManager.LogWarnning("User tried to send contact form more than once, ignoring. ");
	        }
		}

		private void onSupport (string Name, string Email, string Message)
		{
			// The loading overlay shown here is stopped in both callbacks below.
			LoadingManager.sharedManager().startLoading(20f, "sending...");
			
			Dictionary<string, string> parameters = new Dictionary<string, string>()
			{
				{"logs", LogManager.sharedManager.getLogsAsString()},
				{"name", Name},
				{"email", Email},
				{"message", Message}
			};

			// The request is built from the player, so setSupportFormData must have been called
			// first.
			ServerRequest request = Reporter.getStandardServerRequestWithParameters(player, parameters);
			request.sendRequest("send_form_email.php", 
				(www) => {
					LogManager.sharedManager.Log ("Successfully sent support form. ");
					LoadingManager.sharedManager().stopLoading();
					// canSend is deliberately left false because this form closes after a
					// successful send.
					screen.Close ();
				}, 
				(www) => {
					LoadingManager.sharedManager().stopLoading();
					// Re-enabled only on failure so the user can retry after the alert.
					canSend = true;
					
					LogManager.sharedManager.LogError("Failed to send support form: " + www.error);
					DialogManager.sharedManager().displayAlert("Error Sending Support Form", "Oops!\nPlease check your internet\nconnection.", "Okay", resourceTag);
				});
		}

		private void onClose ()
		{
			screen.Close ();
		}

		void Update ()
		{

			if (textinputContent.IsFocus && MoveWindow) {
				// Integer division lifts the layer 45 units per full 30 characters: 65 characters
				// give 65/30 = 2, so 90 up; 29 characters give 0.
				graphicsLayer.transform.position = startLocation + new Vector3 (0, textinputContent.Text.Length / 30 * 45, 0);
			} else if (MoveWindow) {
				// Snaps back to the resting position as soon as the message field loses focus.
				graphicsLayer.transform.position = startLocation;
			}
			
			// Focusing a field undoes the red marking and instructions that onSupport applied to
			// it.
			if (textinputName.IsFocus) {
				textinputName.unSelectedStateGO.GetComponent<SpriteRenderer> ().color = Color.white;
				nameInstructions.SetActive (false);
			}
			if (textinputEmail.IsFocus) {
				textinputEmail.unSelectedStateGO.GetComponent<SpriteRenderer> ().color = Color.white;
				emailInsturctions.SetActive (false);
			}
			if (textinputContent.IsFocus) {
				textinputContent.unSelectedStateGO.GetComponent<SpriteRenderer> ().color = Color.white;
				messageInstructions.SetActive (false);
			}
			// Rebuilt every frame, e.g. 12 typed with a limit of 200 shows "12/200" over
			// "Characters".
			characterCounter.text = textinputContent.Text.Length + "/" + textinputContent.maxCharacterLength + "\nCharacters";
		}
	}
}
