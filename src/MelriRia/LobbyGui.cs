/*
 * Drives the lobby screen. Awake builds the balance and level display helpers and hooks every
 * LobbyMachineButton found among the children, so that a press reaches OnMachinePress. Start
 * subscribes to the store, collect and settings buttons, and OnDestroy removes those same three
 * subscriptions. The base-class overrides are the inbound path: they pass balance, level and
 * collect-state updates to the helpers and the collect button. The button handlers are the
 * outbound path and call the base-class On* methods. Coin animations fly from the collect button,
 * or from a given point, toward the balance text.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using MelriRia.GUI;



namespace MelriRia
{
    public class LobbyGUI : AbstractLobbyGUI
    {
        public tk2dUIItem 	 	openStoreButton;
		public tk2dTextMesh		balanceText;
		MelriRia.GUI.GUIBalanceComponent	guiBalanceComponent;

        public tk2dTextMesh		levelLabel;
		public tk2dUIProgressBar	levelProgress;
		public tk2dTextMesh		levelProgressLabel;
		MelriRia.GUI.GUILevelComponent	guiLevelComponent;
		public CollectButton	collectButton;
        public tk2dUIItem       settingsButton;
        List<LobbyMachineButton> machineButtons = new List<LobbyMachineButton>();

        void Awake()
        {
			guiBalanceComponent	= MelriRia.GUI.GUIBalanceComponent.Create(balanceText, this.gameObject);
			guiLevelComponent	= new MelriRia.GUI.GUILevelComponent(levelProgress, levelLabel, levelProgressLabel);
            // This runs in Awake so that each child button's callback is set before any of their
            // clicks can be handled.
            LobbyMachineButton[] buttons = this.GetComponentsInChildren<LobbyMachineButton>();
            foreach (LobbyMachineButton b in buttons)
            {
                machineButtons.Add(b);
                b.onMachinePress = (name) => { OnMachinePress(name); };
            }
        }

        void Start()
        {
            openStoreButton.OnClick  += onOpenStorePress;
			collectButton.OnCollectPress	+= onCollectPress;
            settingsButton.OnClick += onSettingsPress;
        }

		void onCollectPress()
		{		
			OnCollectPress();
		}

        void onSettingsPress()
        {
            this.OnSettingsPress();
        }
		
		/// <summary>
		/// The argument order flips here, because setScore takes the progress first and then the
		/// level.
		/// </summary>
		public override void setLevelProgress(int level, long progress)
		{
			guiLevelComponent.setScore(progress, level);
		}	

		public override void setLevel(int level)
		{
			guiLevelComponent.setLevel(level);
		}	
		
		public override void setCollectState(bool canCollect, string collectTimeString)
		{
			// Display and setEnabled both receive canCollect, so the button can be clicked only
			// when its shown state says collecting is possible.
			collectButton.Display(canCollect, collectTimeString);
			collectButton.setEnabled(canCollect);
		}


        public override void setCoinStoreCollectState(bool canCollect, string collectTimeString, bool hasTakeCoinStoreBonusBefore)
        {
        }
		
        public override void disableCoinStoreCollectIndication()
        {
        }
		
		public override void setBalance(long balance)
		{
			// This is an animated update with a fixed duration of 1f, while setBalanceImmediate
			// skips the animation.
			guiBalanceComponent.setBalance(balance, 1f);
		}	
		
		public override void setBalanceImmediate(long balance)
		{
			guiBalanceComponent.setImmediate(balance);
		}	
		
		public override void setBalance(long balance, float duration)
		{
			guiBalanceComponent.setBalance(balance,duration);
		}

		public override void shootCoinsAnimation()
		{
			Tools.ShootCoinsAt(collectButton.transform.position,this.balanceText.transform.position, 2, 20, this);
		}

        public override void shootCoinsAnimationFromPosition(Vector3 shootingSourcePosition)
        {
            // Subtracting Vector3.forward lowers z by one, so a source at z 0 starts at z -1. The
            // end point copies that z, so the coins travel in a single depth plane.
            Vector3 shootStartPosition = shootingSourcePosition - Vector3.forward;
            Vector3 shootEndPosition = new Vector3(this.balanceText.transform.position.x, this.balanceText.transform.position.y, shootStartPosition.z);
			Tools.ShootCoinsAt(shootStartPosition, shootEndPosition, 1, 7, this);
        }

        void onMachineButtonPress(string machineName)
        {
			OnMachinePress(machineName);
        }
		
		void onOpenStorePress()
		{		
			OnOpenStore();
		}

        void OnDestroy()
        {
            // This removes the three handlers added in Start, so the buttons keep no delegates
            // pointing at this destroyed object.
            openStoreButton.OnClick	-= onOpenStorePress;            
			collectButton.OnCollectPress -= onCollectPress;
            settingsButton.OnClick -= onSettingsPress;
        }

        void Update()
        {

        }

    }


}
