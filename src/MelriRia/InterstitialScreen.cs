/*
 * In-house full-screen interstitial that runs on a Screen component. loadInterstitial sets the
 * texture as the background sprite and stores the data and player. The open button reports a
 * MELRIRIA click with the target app id, opens the ad URL and then closes. The close button closes
 * the Screen and raises OnClose. Both button handlers are attached in Start.
 */
using System;
using UnityEngine;
using MelriRia;


namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class InterstitialScreen : MonoBehaviour 
	{
		public tk2dUIItem closeButton;
        public tk2dUIItem openAdButton;

        public System.Action OnClose;

        private Screen screen;
        public GameObject backgroundSprite;
		
		private InterstitialData interstitialData;
		private IPlayer player;
		
		private void Start()
		{
			screen = GetComponent<Screen>();
			openAdButton.OnClick += onAdPressed;
			closeButton.OnClick += onClose;
		}

        public void loadInterstitial(Texture2D texture, InterstitialData interstitialData, IPlayer player)
        {
            SpriteRenderer bg = backgroundSprite.GetComponent<SpriteRenderer>();
            
            bg.sprite = Sprite.Create(texture, new Rect(0,0, texture.width, texture.height), new Vector2(0.5f,0.5f), 1);
			this.interstitialData = interstitialData;
			this.player = player;
		}
		
		void onAdPressed()
		{
			// The click is reported before the URL opens, so it is sent before the app leaves the
			// foreground.
			InterstitialManager.sharedManager().reportInterstitialClicked(player, interstitialData.placement, InterstitialManager.InterstitialSource.MELRIRIA, interstitialData.to_app_id);
			
            Application.OpenURL(interstitialData.AdURL);
            // Reusing onClose means OnClose also fires after an ad click.
            onClose();
        }

        void onClose()
        {
            screen.Close();

            if (OnClose != null)
            {
                OnClose();
            }
        }
	}
}
