/*
 * Lobby header for the panda trail screen, implementing the AbstractLobbyGUI members. Awake looks
 * up the text components behind the coin, premium and level objects and wraps them in balance and
 * level helpers; the balance and level overrides then forward to those helpers. Start subscribes
 * the home, settings and two store buttons, all but home going to inherited handlers. Most
 * stage-related overrides have empty bodies, and the two that return or call back do so at once.
 */
using UnityEngine;
using System;
using MelriRia.GUI;
using System.Collections.Generic;

namespace MelriRia
{
    public class PandaTrailGUI : AbstractLobbyGUI
    {
        private const float distanceBetweenButtons = 30;

        //CoinsAndLevel Section
        public tk2dUIItem coinsStoreButtonTop;
        public tk2dUIItem openPremiumStoreButton;
        public GameObject balanceTextObject;
        private ITextComponent balanceText;
        private GUIBalanceComponent guiBalanceComponent;
        public GameObject premiumBalanceTextObject;
        private ITextComponent premiumBalanceText;
        private GUIBalanceComponent guiPremiumBalanceComponent;
        public tk2dUIProgressBar levelProgress;
        public GameObject levelLabelObject;
        private ITextComponent levelLabel;
        public GameObject levelProgressLabelObject;
        private ITextComponent levelProgressLabel;
        private GUILevelComponent guiLevelComponent;



        //Lobby UI
        public tk2dUIItem settingsButton;
        public tk2dUIItem homeButton;
        public tk2dSprite moreGamesSprite;

        public GameObject _downloadFailedPopupPrefab;
        public GameObject coinToShootPrefab;

        public GameObject m_FeaturedMachine;
        public tk2dSpriteCollectionData themeCollection;
        public GameObject fbConnectButtonObject;

        private ILobbyInOutAnimationController _inOutAnimationController;
        //------------Swipe animation variables---------
        private int m_CurrnetPage;
        private int m_numOfPages;
        private bool m_isAnimated;
        private GoTween m_currentTween;
        public GoEaseType m_SwipeEypeType;
        public float SWIPE_ANIMATION_DURATION;
        private tk2dSprite m_featuredSprite;


        // Action delegates
        public Action OnHomeButtonPressed;

        void Awake()
        {
            // GetComponent(typeof(ITextComponent)) as ITextComponent yields null when the object
            // has no such component; the coin-shooting methods below check for that null, while
            // the helpers built next receive the value as is.
            balanceText = balanceTextObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
            levelLabel = levelLabelObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
            premiumBalanceText = premiumBalanceTextObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
            levelProgressLabel = levelProgressLabelObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
            // The helpers must exist before any setter runs, because every setBalance,
            // setPremiumBalance and setLevel overload dereferences them without a check.
            guiPremiumBalanceComponent = GUIBalanceComponent.Create(premiumBalanceText, gameObject);
            guiBalanceComponent = GUIBalanceComponent.Create(balanceText, gameObject);
            guiLevelComponent = new GUILevelComponent(levelProgress, levelLabel, levelProgressLabel);
        }

        void Start()
        {
            // Home goes to OnHomeButtonPressed; the other three go through private forwarders to
            // handlers inherited from the base class.
            homeButton.OnClick += onHomeButtonPress;
            openPremiumStoreButton.OnClick += OnOpenPremiumStorePress;
            coinsStoreButtonTop.OnClick += onOpenStorePress;
            settingsButton.OnClick += onSettingsPress;

        }

        private void onFbConnectButtonPress()
        {
            OnFacebookPress();
        }

        private void onCollectPress()
        {
            OnCollectPress();
        }

        private void onSettingsPress()
        {
            OnSettingsPress();
        }

        private void onMoreGamesPress()
        {
            OnMoreGamesPress();
        }

        private void onOpenStorePress()
        {
            OnOpenStore();
        }

        private void OnOpenPremiumStorePress()
        {
            OnOpenPremiumStore();
        }

        /// <summary>
        /// OnHomeButtonPressed is optional; the press is ignored while it is unassigned.
        /// </summary>
        private void onHomeButtonPress()
        {
            if (OnHomeButtonPressed != null)
            {
                OnHomeButtonPressed();
            }
        }

        /// <summary>
        /// Mind the argument order: the helper takes progress first, then level.
        /// </summary>
        public override void setLevelProgress(int level, long progress)
        {
            guiLevelComponent.setScore(progress, level);
        }

        public override void setLevel(int level)
        {
            guiLevelComponent.setLevel(level);
        }

        /// <summary>
        /// The one-argument balance overloads animate over a fixed 1 second; the Immediate variants
        /// call setImmediate instead.
        /// </summary>
        public override void setBalance(long balance)
        {
            guiBalanceComponent.setBalance(balance, 1.0f);
        }

        public override void setBalanceImmediate(long balance)
        {
            guiBalanceComponent.setImmediate(balance);
        }

        public override void setBalance(long balance, float duration)
        {
            guiBalanceComponent.setBalance(balance, duration);
        }

        public override void setPremiumBalance(long balance)
        {
            guiPremiumBalanceComponent.setBalance(balance, 1.0f);
        }

        public override void setPremiumBalanceImmediate(long balance)
        {
            guiPremiumBalanceComponent.setImmediate(balance);
        }

        public override void setPremiumBalance(long balance, float duration)
        {
            guiPremiumBalanceComponent.setBalance(balance, duration);
        }

        /// <summary>
        /// Returns null for every stage name, so callers get no asset bundle configuration from
        /// this GUI.
        /// </summary>
        public override AssetBundleConfiguration getStageConfiguration(string stageName)
        {
            return null;
       
        }



        /// <summary>
        /// Plays nothing and calls onComplete straight away, so the caller continues at once; a
        /// null onComplete throws here.
        /// </summary>
        public override void runStageLaunchAnimationSequence(string stageName, Action onComplete)
        {
            onComplete();
        }


        public override void shootCoinsAnimationFromPosition(Vector3 shootingSourcePosition)
        {
            if (balanceText != null)
            {
                // The source moves one unit toward negative z, and the target takes the same z at
                // the balance text's x and y; a source at (10, 20, 0) therefore flies to the
                // balance text at z -1.
                Vector3 srcPos = shootingSourcePosition - new Vector3(0.0f, 0.0f, 1.0f);

                Vector3 dstPos = new Vector3(balanceText.transform.position.x, balanceText.transform.position.y, srcPos.z);
                Tools.ShootCoinsAt(srcPos, dstPos, 1.0f, 7, this);
            }
        }

        /// <summary>
        /// Same as the regular coin shot, but it aims at the premium balance text and uses
        /// Tools.ShootPremiumCoinsAt.
        /// </summary>
        public override void shootPremiumCoinsAnimationFromPosition(Vector3 shootingSourcePosition)
        {
            if (premiumBalanceText != null)
            {
                Vector3 srcPos = shootingSourcePosition - new Vector3(0.0f, 0.0f, 1.0f);

                Vector3 dstPos = new Vector3(premiumBalanceText.transform.position.x, premiumBalanceText.transform.position.y, srcPos.z);
                Tools.ShootPremiumCoinsAt(srcPos, dstPos, 1.0f, 7, this);
            }
        }


        /// <summary>
        /// This and the overrides below have empty bodies, so collect state, stage lock,
        /// requirement, download and UI status calls have no visible effect on this screen.
        /// </summary>
        public override void setCollectState(bool canCollect, string collectTimeString)
        {
     
        }

        public override void setCoinStoreCollectState(bool canCollect, string collectTimeString, bool hasTakeCoinStoreBonusBefore)
        {
 
        }

        public override void disableCoinStoreCollectIndication()
        {
        }

        public override void shootCoinsAnimation()
        {
        }

        /// <summary>
        /// Declared virtual, not override, so it is a new member of this class rather than part of
        /// the base contract.
        /// </summary>
        public virtual void setStageOpenTriggerType(StageOpenTriggerType openTriggerType)
        {
        }

        public override void setStageLockState(string stageName, bool isLocked)
        {
        }


        public override void setStagesRequirements(List<StageRequirements> listOfRequirements)
        {
        }

        public override void setStageDownloadProgress(string stageName, float progress)
        {
        }

        public override void onStageDownloadStarted(string stageName)
        {
        }

        public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string resultString)
        {
        }

        /// <summary>
        /// Unlike the launch sequence above, this method never invokes onComplete.
        /// </summary>
        public override void runStageLockedAnimationSequence(string stageName, Action onComplete)
        {
        }

        public override void SetUIStatus(bool enabled)
        {
        }

        public override void setStageDownloadStatus(string stageName, bool isDownloading)
        {
        }
    }
}
