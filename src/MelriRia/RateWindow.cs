/*
 * Runs the rate-the-app prompt. Each of its three choices reports a RATE_US_INTERACTION analytics
 * event with a decision value, forwards the choice to UniRate by message name and closes the
 * Screen. Start wires the buttons, so subclasses must call it.
 */
using UnityEngine;
using System.Collections.Generic;


namespace MelriRia
{
	/// <summary>
	/// Rate window used for asking user to feedback and ask for app store voting
	/// </summary>
	[RequireComponent(typeof(Screen))]
	public class RateWindow : MonoBehaviour
	{
		private Screen screen;

		public tk2dUIItem closeBtn;
		public tk2dUIItem rateBtn;
		public tk2dUIItem remindBtn;

		private void OnDestroy()
		{
			closeBtn = null;
			rateBtn = null;
			remindBtn = null;

			screen = null;
		}

		/// <summary>
		/// Protected so a subclass can run this wiring from its own Start; rateBtn reacts on OnUp
		/// rather than OnClick.
		/// </summary>
		protected void Start()
		{
			screen = GetComponent<Screen>();

			closeBtn.OnClick += onClose;
			rateBtn.OnUp += onRate;

			// The remind button is optional; if it is not configured, the later option is not available
			if (remindBtn != null)
			{
				remindBtn.OnClick += onRemind;
			}

		}

		void onRate()
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("decision", "rate");
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("RATE_US_INTERACTION", parameters);

			// SendMessage targets a method by its string name, so a misspelt name only shows up at
			// runtime.
			UniRate.Instance.SendMessage("UniRateUserWantToRate");

			screen.Close();
		}

		void onRemind()
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("decision", "later");
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("RATE_US_INTERACTION", parameters);

			UniRate.Instance.SendMessage("UniRateUserWantRemind");

			screen.Close();
		}

		/// <summary>
		/// Protected so extra close buttons in a subclass can reuse the same decline path.
		/// </summary>
		protected void onClose()
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("decision", "decline");
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("RATE_US_INTERACTION", parameters);

			UniRate.Instance.SendMessage("UniRateUserDeclinedPrompt");

			screen.Close();
		}
	}
}
