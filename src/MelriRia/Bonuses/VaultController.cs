/*
 * Runs a timed vault bonus. Awake registers the static instance, shows the starting score and time
 * and hooks up the go button. A click hides the start layer, starts the countdown and the coin
 * spawner, and switches the music. Three seconds after the countdown ends, the screen closes and
 * the callback given to StartBonus receives the collected score.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia.Bonuses
{
	[RequireComponent(typeof (Screen))]
    public class VaultController : AbstractBonus
	{
		public static VaultController instance;
		private int score;

	
		public GameObject winText;
		public GameObject timeText;
       
		public float time;

		public tk2dUIItem goButton;
		public string enabledButtonName;
		public string pressedButtonName;
		public GameObject startLayer;
		public AudioClip backgroundMusic;

        private System.Action<int> onBonusEnd;
		private Screen myScreen;
	
		// Use this for initialization
		void Awake ()
		{
			instance = this;
			winText.GetComponent<TMPro.TextMeshPro> ().text = score.ToString ();
			timeText.GetComponent<TMPro.TextMeshPro> ().text = formatTime(time);
			goButton.OnClick += onButtonClick;
			goButton.OnUp += onButtonUp;
			goButton.OnDown += onButtonDown;
			myScreen = GetComponent<Screen> ();
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}

        public override void StartBonus(int scoreAmount, System.Action<int> onBonusEnd)
        {
            // Only subscribes the end callback; the round itself starts on the go button click.
            this.onBonusEnd += onBonusEnd;
        }

		/// <summary>
		/// Coins call this when they land in the box; the text is refreshed on each add.
		/// </summary>
		public void AddScore (int scoreToAdd)
		{
            score += scoreToAdd;
            winText.GetComponent<TMPro.TextMeshPro>().text = score.ToString();
		}

		public void onButtonClick ()
		{
			startLayer.SetActive (false);
            StartCoroutine(Timer());
            VaultCoinsAndSackSpwaner.instance.BeginSpawn();
			SoundManager.sharedManager ().crossInBackgroundMusic (backgroundMusic);
			SoundManager.sharedManager ().playEffect (backgroundMusic);
			
		}

		public void onButtonDown ()
		{
			goButton.GetComponent<tk2dSprite> ().SetSprite (pressedButtonName);
		}

		public void onButtonUp ()
		{
			goButton.GetComponent<tk2dSprite> ().SetSprite (enabledButtonName);
		}

		private string formatTime(float time) {
			// Keeps whole seconds, with a leading zero below 10; for example, 7.8 gives 00:07 and
			// 12 gives 00:12.
			if(time >= 10 ) 
				return "00:" + ((int)time).ToString();
			else 
				return "00:0" + ((int)time).ToString();
		}

	
	


	private IEnumerator Timer() {
		// Counts down once per second; the spawner reads the same field, so reaching zero stops
		// the spawning as well.
		while(time > 0) {
			time--;
			timeText.GetComponent<TMPro.TextMeshPro>().text = formatTime(time);
			yield return new WaitForSeconds(1);
		}
        yield return new WaitForSeconds(3f);
        SoundManager.sharedManager().crossInSpinSound();
        // The score is handed over only after the screen has closed.
        myScreen.Close(() =>
        { onBonusEnd(score); });
	}
}
}
