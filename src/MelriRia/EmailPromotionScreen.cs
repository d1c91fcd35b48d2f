/*
 * Shows an email-entry promotion on a Screen component, checks the typed address locally, posts it
 * to the server and reports the prize back through onSubmittedEmail. Construct must run before a
 * submit, since it fills the prize amounts, sale id and player used by the request. The submitted
 * flag stops duplicate sends while a request is pending. It is cleared again when the server marks
 * the email invalid or the request fails. Update pins the graphics layer to the position recorded
 * after the slide-in, and hides the hint and error text while the input has focus.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class EmailPromotionScreen : MonoBehaviour, IPromotionScreen
	{
		public string resourceTag = "EmailPromotionScreen";
		Screen screen;
		Vector3 startLocation;

		public GameObject backgroundObject;
		public tk2dUIItem submitButton;
		public tk2dUIItem closeButton;
		public tk2dUITextInput textinputEmail;
		public GameObject emailInsturctions;
		public GameObject emailMessage;
		public GameObject graphicsLayer;

		/// <summary>
		/// Invoked with the coin and premium coin prizes only when the response sets giveUserPrize;
		/// when it is null, both the callback and the player prefs sync are skipped, but the screen
		/// still closes.
		/// </summary>
		public Action<long, long> onSubmittedEmail;

		long coinPrize;
		long premiumCoinPrize;

		string saleId;

		/// <summary>
		/// Set once the slide-in ends; from then on Update resets graphicsLayer to startLocation
		/// every frame.
		/// </summary>
		bool MoveWindow;
		bool submitted;

		IPlayer player;

		// Use this for initialization
		void Start()
		{
			screen = GetComponent<Screen>();
			// Subscribing here means startLocation is captured where the layer lands after sliding
			// in, not at its starting offset.
			screen.onFinishSlideIn += onFinishSlideInSetLocation;

			submitButton.OnClick += OnSubmit;
			closeButton.OnClick += Close;
		}

		void onFinishSlideInSetLocation()
		{
			MoveWindow = true;
			startLocation = graphicsLayer.transform.position;
		}

		public void Construct(Texture2D backgroundImage, IPromotionData promotionData, Player player = null)
		{
			// The cast uses as, so any other promotion type yields null and the field reads below
			// throw.
			EmailPromotionData emailPromotionData = promotionData as EmailPromotionData;
			coinPrize = emailPromotionData.coins;
			premiumCoinPrize = emailPromotionData.Premiumcoins;
			saleId = emailPromotionData.saleId;
			this.player = player;

			SpriteRenderer spriteRenderer = backgroundObject.GetComponent<SpriteRenderer>();
			spriteRenderer.sprite = Sprite.Create(backgroundImage, new Rect(0, 0, backgroundImage.width, backgroundImage.height), new Vector2(0.5f, 0.5f));
		}

		/// <summary>
		/// Attempts to submit the contact form of the user
		/// </summary>
		void OnSubmit()
		{
			// Taps made while a request is outstanding only log a warning.
			if (!submitted)
			{
				// Validate Email address format
				if (string.Empty.Equals(textinputEmail.Text) || !Regex.Match(textinputEmail.Text, @"^[A-Z0-9._%+-]+@[A-Z0-9.-]+\.[A-Z]{2,}$", RegexOptions.IgnoreCase).Success)
				{
					emailMessage.SetActive(true);
					textinputEmail.Text = string.Empty;
				}
				else
				{
					// Set before the request goes out, so further taps are ignored until a
					// response clears it.
					submitted = true;
					onSubmit(textinputEmail.Text);
				}
			}
			else
			{
				LogManager.sharedManager.LogWarnning("User tried to send contact form more than once, ignoring. ");
			}
		}

		void onSubmit(string Email)
		{
			LoadingManager.sharedManager().startLoading(20, "sending...");

			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("email", Email);

			ServerRequest request = Reporter.getStandardServerRequestWithParameters(player, parameters);

			request.sendRequest("send_form_email_promotion.php", delegate (ServerResponse www)
			{
				JSONObject json = new JSONObject(www.text);

				// Each flag is false when absent. They are checked in the order prize, already
				// exists, invalid, so a response with both giveUserPrize and emailAlreadyExists
				// counts as a prize.
				JSONObject giveUserPrize = json.GetField("giveUserPrize");
				JSONObject emailAlreadyExists = json.GetField("emailAlreadyExists");
				JSONObject invalidEmail = json.GetField("invalidEmail");

				bool validGiveUserPrize = false;
				bool validemailAlreadyExists = false;
				bool validinvalidEmail = false;

				if (giveUserPrize != null)
					validGiveUserPrize = giveUserPrize.b;

				if (emailAlreadyExists != null)
					validemailAlreadyExists = emailAlreadyExists.b;

				if (invalidEmail != null)
					validinvalidEmail = invalidEmail.b;

				LogManager.sharedManager.Log("Successfully sent email promotion form. ");

				LoadingManager.sharedManager().stopLoading();

				if (validGiveUserPrize)
				{
					if (onSubmittedEmail != null)
					{
						AppEnvironment.instance.syncPlayerPrefs();
						onSubmittedEmail(coinPrize, premiumCoinPrize);
					}

					screen.Close();
				}
				else
				if (validemailAlreadyExists)
				{
					// If the email already exists. Show the error message that the email already exists.
					DialogManager.sharedManager().displayAlert("Error Receiving Coins", "Oops!\nYou have already received the coins for this email.", "Okay", resourceTag);
					screen.Close();
				}
				else
				if (validinvalidEmail)
				{
					// The server rejected the address, so the screen stays open and submitted is
					// reset to let the user type again.
					emailMessage.SetActive(true);
					textinputEmail.Text = string.Empty;
					submitted = false;
				}
				else
				{
					// Any response with none of the three flags true lands here and closes with a
					// generic error.
					DialogManager.sharedManager().displayAlert("Error Sending Email Promotion Form", "Oops!\nSomething went wrong\nplease try again later.", "Okay", resourceTag);
					screen.Close();
				}

			}, delegate (ServerResponse www) //Error
			{
				LoadingManager.sharedManager().stopLoading();

				// A transport failure also re-enables submitting, though the screen closes right
				// after.
				submitted = false;
				LogManager.sharedManager.LogError("Failed to send emil promotion form: " + www.error);

				DialogManager.sharedManager().displayAlert("Error Sending email promotion Form", "Oops!\nPlease check your internet\nconnection.", "Okay", resourceTag);
				screen.Close();
			});
		}

		public void Close()
		{
			screen.Close();
		}

		void Update()
		{
			if (MoveWindow)
			{
				graphicsLayer.transform.position = startLocation;
			}

			// Focusing the input hides both the instructions and any earlier error message.
			if (textinputEmail.IsFocus)
			{
				emailInsturctions.SetActive(false);
				emailMessage.SetActive(false);
			}
		}
	}
}
