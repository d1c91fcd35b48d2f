using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Process-wide singleton that allows at most one open dialog per name, until that dialog
	/// reports it is closed.
	/// </summary>
	public class DialogManager
	{
		private Dictionary<string, Dialog> dialogsDictonary = new Dictionary<string, Dialog> ();

		public static readonly string EXIT_DIALOG_NAME = "EXIT_DIALOG";
		public static readonly string PURCHASE_ALERT = "PURCHASE_ALERT";

		private DialogManager ()
		{
		}

		private static readonly DialogManager instance = new DialogManager ();

		public static DialogManager sharedManager ()
		{
			return instance;
		}

		public bool isDialogDisplayed (string name)
		{
			return this.dialogsDictonary.ContainsKey (name);
		}

		/// <summary>
		/// Dictionary.Add throws on a duplicate name, so callers check isDialogDisplayed first.
		/// </summary>
		private void addDialog (string name, Dialog dialog)
		{
			this.dialogsDictonary.Add (name, dialog);
			dialog.onDialogClose += this.onDialogClose;
		}

		/// <summary>
		/// Returns null when a dialog with this name is already shown. The alert prefab has one
		/// button, so the same text is passed for both buttons.
		/// </summary>
		public Dialog displayAlert (string name, string message, string button1Text, string resourceTag)
		{
			if (this.isDialogDisplayed (name)) {
				//trying to show the exit dialog again
				//ignoring it...
				LogManager.sharedManager.LogWarnning ("only one Dialog by the same name can be displayed");
				return null;
			}
			GameObject dialogPrefab = ResourceManager.sharedManager.LoadPrefab ("Alert", resourceTag);
			GameObject dialog = (GameObject)GameObject.Instantiate (dialogPrefab);
			Dialog dialogC = dialog.GetComponent<Dialog> ();
			dialogC.Construct (name, message, button1Text, button1Text);
			this.addDialog (name, dialogC);
		
			return dialogC;
		}

		/**
     * \brief Display a dialog over the current screen.
     *  This function uses the default dialog prefab to display the dialog.
     * @param name - The name of the dialog.
     * @param message - The message to display.
     * @param button1Text - Text for the first button.
     * @param button2Text - Text for the second button.
     * @returns The created dialog instance.
     */
		public Dialog displayDialog (string name, string message, string button1Text, string button2Text, string resourceTag, bool shouldDisableTopScreen = false)
		{
			if (this.isDialogDisplayed (name)) {
				//trying to show the exit dialog again
				//ignoring it...
				LogManager.sharedManager.LogWarnning ("only one Dialog by the same name can be displayed");
				return null;
			}
			GameObject dialogPrefab = ResourceManager.sharedManager.LoadPrefab ("Dialog", resourceTag);
			GameObject dialog = (GameObject)GameObject.Instantiate (dialogPrefab);
			// Clearing isTopScreen lets the dialog open without being treated as the top screen.
			if (shouldDisableTopScreen) {
				Screen myDialogScreen = dialog.GetComponent<Screen> ();
				myDialogScreen.isTopScreen = false;
			}
			Dialog dialogC = dialog.GetComponent<Dialog> ();
			dialogC.Construct (name, message, button1Text, button2Text);
			this.addDialog (name, dialogC);
			return dialogC;
		}

		/// <summary>
		/// Removes the dialog by its name and unhooks itself from it, so the same name can be shown
		/// again.
		/// </summary>
		private void onDialogClose (Dialog dialog)
		{
			dialog.onDialogClose -= this.onDialogClose;
			this.dialogsDictonary.Remove (dialog.dialogName);
		}
	}
}
