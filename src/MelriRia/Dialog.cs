/*
 * Two-button modal whose message and button labels are set by Construct. Construct needs the three
 * text objects assigned, because it looks up their ITextComponent. A button press runs that
 * button's optional callback, then raises onDialogClose and clears it, then closes the Screen.
 * OnDestroy raises onDialogClose only if it is still set, so listeners hear about a dialog's
 * closing at most once. It then drops all references.
 */
using UnityEngine;

namespace MelriRia
{
	[RequireComponent (typeof(Screen))]
	public class Dialog : MonoBehaviour
	{
		public delegate void dialogClose (Dialog dialog);

		public event dialogClose onDialogClose;
		public delegate void button1Press ();

		public button1Press onButton1Press;
		public delegate void button2Press ();

		public button2Press onButton2Press;
		public tk2dUIItem button1, button2;
		public GameObject button1TextObject;
		private ITextComponent button1Text;
		public GameObject button2TextObject;
		private ITextComponent button2Text;
		public GameObject messageTextObject;
		private ITextComponent messageText;
		/// <summary>
		/// Set by Construct; close listeners receive the dialog and can read this name to identify
		/// it.
		/// </summary>
		public string dialogName { get; private set; }

		private Screen screen;

		// Use this for initialization
		void Start ()
		{
			this.screen = GetComponent<Screen> ();
			this.button1.OnClick += this.press1;
			this.button2.OnClick += this.press2;
		}

		void OnDestroy ()
		{
			// Still set only if the dialog is destroyed without a button press.
			if (this.onDialogClose != null) {
				this.onDialogClose (this);
			}
			this.onDialogClose = null;
			this.onButton1Press = null;
			this.onButton2Press = null;
			this.button1 = null;
			this.button2 = null;
			this.button1TextObject = null;
			this.button2TextObject = null;
			this.messageTextObject = null;
		}

		public void Construct (string name, string message, string button1Text, string button2Text)
		{
			this.button1Text = (ITextComponent)this.button1TextObject.GetComponent (typeof(ITextComponent));
			this.button2Text = (ITextComponent)this.button2TextObject.GetComponent (typeof(ITextComponent));
			this.messageText = (ITextComponent)this.messageTextObject.GetComponent (typeof(ITextComponent));
			this.messageText.text = message;
			this.button1Text.text = button1Text;
			this.button2Text.text = button2Text;
			this.dialogName = name;
		}

		private void press1 ()
		{
			// The button's own callback runs before close listeners are told.
			if (this.onButton1Press != null) {
				this.onButton1Press ();
			}
			if (this.onDialogClose != null) {
				this.onDialogClose (this);
				// Cleared so OnDestroy does not raise it a second time.
				this.onDialogClose = null;
			}
			this.screen.Close ();
		}

		private void press2 ()
		{
			if (this.onButton2Press != null) {
				this.onButton2Press ();
			}
			if (this.onDialogClose != null) {
				this.onDialogClose (this);
				this.onDialogClose = null;
			}
			this.screen.Close ();
		}

		// Update is called once per frame
		void Update ()
		{
		
		}
	}
}
