/*
 * Lets the player open one of two boxes, regular or quick, which spins through that box's bonus
 * names and stops on one chosen at random. The chosen bonus is then downloaded as an asset bundle,
 * instantiated and started. StartBonus must run before the boxes respond to clicks, and it stores
 * the score and end callback that are passed on to the chosen bonus. When that bonus ends, Close
 * unloads its bundle and forwards the win to onBonusEnd.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace MelriRia.Bonuses
{

	/// <summary>
	/// Enum member names are also used as asset bundle names, prefab names and icon sprite
	/// prefixes, so renaming a member changes what gets loaded.
	/// </summary>
	public enum REGULAR_BONANZA_BONUS{ ItemSelectionBonus, SpiderMan_ExpandingWildsBonus, GhostBustersBonus };
	public enum QUICK_BONANZA_BONUS{ WonderWomanBonus, FlashBonus, SuperManBonus, JokerBonus, DeadShotBonus};
	public class BonanzaBonusSelectionScreen : AbstractBonus
	{
		public BonusSelectionBox regularBonusBox;
		public BonusSelectionBox quickBonusBox;

		public AudioClip BackgroundMusic;

		public AudioClip bonusIconSwitchSound;
		public AudioClip openChestSound;
		public AudioClip bonusSelectedSound;

		Screen screen;
		System.Action<int> onBonusEnd;
		int scoreAmount;
        string pickedBonusName;

		// Use this for initialization
		void Awake ()
		{
			screen = GetComponent<Screen> ();
		}
	
		void Start ()
		{
			positionBonuses ();

			setEnabled (true);

			SoundManager.sharedManager().crossInBackgroundMusic(BackgroundMusic);
		}

		void positionBonuses ()
		{				
		}

		public override void StartBonus (int scoreAmount, System.Action<int> onBonusEnd)
		{
			this.onBonusEnd = onBonusEnd;
            this.scoreAmount = scoreAmount;

			regularBonusBox.boxButton.OnClick += onRegularBonusClicked;
			quickBonusBox.boxButton.OnClick += onQuickBonusBoxClicked;

		}

		void onRegularBonusClicked ()
		{
			// Both boxes are disabled first, so only one box can be opened.
			setEnabled (false);

			SoundManager.sharedManager ().playEffect (openChestSound);
			List<string> allBonuses = new List<string>();

			foreach (REGULAR_BONANZA_BONUS bonusItem in System.Enum.GetValues(typeof(REGULAR_BONANZA_BONUS)))
			{
				allBonuses.Add(bonusItem.ToString());
			}

			// The integer Random.Range excludes its upper bound, so each of the 3 names can be
			// chosen.
			string resultBonus = allBonuses[Random.Range(0, allBonuses.Count)];
			regularBonusBox.startRandomSpin (allBonuses, resultBonus, bonusIconSwitchSound, openChestSound, delegate() {
				openBonus (resultBonus);
			});


		}

		void onQuickBonusBoxClicked ()
		{
			setEnabled (false);

			SoundManager.sharedManager ().playEffect (openChestSound);

			List<string> allBonuses = new List<string>();
			
			foreach (QUICK_BONANZA_BONUS bonusItem in System.Enum.GetValues(typeof(QUICK_BONANZA_BONUS)))
			{
				allBonuses.Add(bonusItem.ToString());
			}

			string resultBonus = allBonuses[Random.Range(0, allBonuses.Count)];
			quickBonusBox.startRandomSpin (allBonuses, resultBonus, bonusIconSwitchSound, openChestSound, delegate() {
				openBonus (resultBonus);
			});
		}
		void Close (int win)
		{
            AssetBundleManager.instance.UnloadAssetBundle(pickedBonusName, "DEFAULT");
			if (onBonusEnd != null)
				onBonusEnd (win);
		}


		void openBonus (string bonusName)
		{
            this.pickedBonusName = bonusName;
			// first try to download an asset bundle with the scene
			// it the download was successful then load the scene
			int numberOfUpdates = 0;
			AssetBundleManager.instance.DownloadAssetBundle(bonusName,
            delegate(float progress) 
            {
				// The loading screen appears on the third progress callback, so very short
				// downloads don't flash it; from the fourth callback on it shows a percentage, for
				// example progress 0.42 shows "42%".
				numberOfUpdates++;
				
				// show only after 3 progress update
				if (numberOfUpdates == 3)
				{
					LoadingManager.instance.startLoading(60.0f, "Loading...", null);
				}

				if (3 < numberOfUpdates)
				{
					LoadingManager.instance.SetLoadingScreneText ((int)(progress * 100) + "%");
				}
			}, 
            delegate()
            {
				LoadingManager.instance.stopLoading();
				StartCoroutine(onOpenBonusSuccess(bonusName));
			}, 
            delegate() 
            {
				LoadingManager.instance.stopLoading();
				onOpenBonusFailed(bonusName);
			});
		}

        IEnumerator onOpenBonusSuccess(string bonusName)
        {
            GameObject bonusPrefab;
            bonusPrefab = ResourceManager.sharedManager.LoadPrefab( bonusName, bonusName);
            GameObject bonusObject = Instantiate(bonusPrefab) as GameObject;

            // The new bonus inherits the instruction flag, resource tag and denominator, and
            // reports its win back through Close.
            IBonus bonus = bonusObject.GetComponent<AbstractBonus>();
            bonus.ShouldShowInstructions = this.ShouldShowInstructions;
            bonus.SetResourceRequestTag(this.resourceRequestTag);
            bonus.SetBonusDenominator(this.LOWEST_BONUS_DENOMINATOR);
            bonus.StartBonus(scoreAmount, Close);
            SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
            // This screen closes 0.1 s after the new bonus has started.
            yield return new WaitForSeconds(0.1f);
            this.screen.Close();
        }

        void onOpenBonusFailed(string bonusName)
        {
            Dialog failedDialog = DialogManager.sharedManager().displayAlert("Could Not Load Bonus", "Please check your internet connection", "Try Again", this.resourceRequestTag);
            // Retrying calls openBonus again with the same name, which restarts the download and
            // its progress count.
            failedDialog.onButton1Press = delegate() {
                openBonus(bonusName);
            };
        }

		void setEnabled (bool isEnabled)
		{
			regularBonusBox.boxButton.enabled = isEnabled;
			quickBonusBox.boxButton.enabled = isEnabled;
		}
	}
}
