/*
 * Exposes the player's state to the rest of the game through one object. It delegates to a
 * GameData record, quick-hit and progressive jackpot stores, a FacebookData object, trail data and
 * the lobby preferences. The constructor builds each part and loads GameData at once, so values
 * are readable as soon as a Player exists. Most setters change one GameData field and then call
 * gameData.save(), which rewrites the whole record. Jackpot setters instead save per machine tag
 * through their own stores, whose keys are a base key plus "_" and the machine's MACHINE_TAG.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public class Player : IFacebookData, IPlayer
    {
        private GameData gameData;
        private FacebookData facebookData;
       
        private QuickHitJackpotPersistentData quickHitData;

        private ProgressiveJackpotPersistentData progressiveJackpotData;

        /// <summary>
        /// Checked together with the progressive store's flag in saveDirty, and cleared there.
        /// </summary>
        private bool isDirty = false;

        public TrailData trailData
        {
            get; private set;
        }

        public LobbyPlayerPreferencesData lobbyPlayerPrefrenceData
        {
            get; private set;
        }

        /// <summary>
        /// Progressive values are read per machine tag on each call, unlike the quick-hit getters
        /// below.
        /// </summary>
        public long getBronzeJackpot(string machineTag)
        {
            return progressiveJackpotData.loadBronzeJackpot(machineTag);
        }

        public long getSilverJackpot(string machineTag)
        {
            return progressiveJackpotData.loadSilverJackpot(machineTag);
        }

        public long getGoldJackpot(string machineTag)
        {
            return progressiveJackpotData.loadGoldJackpot(machineTag);
        }

        
        /// <summary>
        /// These getters take no machine tag and read a single set of values, so they reflect
        /// whatever loadQuickHitData or setQuickHitJackpot last put there.
        /// </summary>
        public long quickHitJackpotThree
        { get { return quickHitData.quickHitJackpotThree; } }
        public long quickHitJackpotFour
        { get { return quickHitData.quickHitJackpotFour; } }
        public long quickHitJackpotFive
        { get { return quickHitData.quickHitJackpotFive; } }
        public long quickHitJackpotSix
        { get { return quickHitData.quickHitJackpotSix; } }
        public long quickHitJackpotSeven
        { get { return quickHitData.quickHitJackpotSeven; } }
        public long quickHitJackpotEight
        { get { return quickHitData.quickHitJackpotEight; } }
        public long quickHitJackpotNine
        { get { return quickHitData.quickHitJackpotNine; } }


        /// <summary>
        /// Sets only the field that matches jackpotType, then saves the quick-hit data under
        /// machineTag. A type outside these seven cases changes nothing but still triggers the
        /// save.
        /// </summary>
        public void setQuickHitJackpot(eJackpotType jackpotType, string machineTag, long newJackpotValue)
        {
            switch (jackpotType)
            {
                case eJackpotType.QUICK_HIT_JACKPOT_3:
                    quickHitData.quickHitJackpotThree = newJackpotValue;
                    break;
                case eJackpotType.QUICK_HIT_JACKPOT_4:
                    quickHitData.quickHitJackpotFour = newJackpotValue;
                    break;
                case eJackpotType.QUICK_HIT_JACKPOT_5:
                    quickHitData.quickHitJackpotFive = newJackpotValue;
                    break;
                case eJackpotType.QUICK_HIT_JACKPOT_6:
                    quickHitData.quickHitJackpotSix = newJackpotValue;
                    break;
                case eJackpotType.QUICK_HIT_JACKPOT_7:
                    quickHitData.quickHitJackpotSeven = newJackpotValue;
                    break;
                case eJackpotType.QUICK_HIT_JACKPOT_8:
                    quickHitData.quickHitJackpotEight = newJackpotValue;
                    break;
                case eJackpotType.QUICK_HIT_JACKPOT_9:
                    quickHitData.quickHitJackpotNine = newJackpotValue;
                    break;
            }

            quickHitData.save(machineTag);
        }

        public void setBronzeProgressiveJackpot(string machineTag, long newJackpotValue)
        {
            progressiveJackpotData.saveBronzeJackpot(machineTag, newJackpotValue);
        }

        public void setSilverProgressiveJackpot(string machineTag, long newJackpotValue)
        {
            progressiveJackpotData.saveSilverJackpot(machineTag, newJackpotValue);
        }

        public void setGoldProgressiveJackpot(string machineTag, long newJackpotValue)
        {
            progressiveJackpotData.saveGoldJackpot(machineTag, newJackpotValue);
        }

        public void loadQuickHitData(string machineTag)
        {
            quickHitData.load(machineTag);
        }

        /// <summary>
        /// GameData.load runs after the jackpot stores are built and before the other parts, so
        /// balances and settings are available right away.
        /// </summary>
        public Player()
        {
            gameData = new GameData();

            quickHitData = new QuickHitJackpotPersistentData();

            progressiveJackpotData = new ProgressiveJackpotPersistentData();

            gameData.load();
            facebookData = new FacebookData();
            trailData = new TrailData();
            
            lobbyPlayerPrefrenceData = new LobbyPlayerPreferencesData();
        }

        /// <summary>
        /// Raised only by addBalance, after the save; premium balance changes raise nothing.
        /// </summary>
        public event Action onBalanceChanged;
        
        /// <summary>
        /// The floor at 0 in GameData applies here. A balance of 100 with change -250 ends at 0,
        /// and listeners still fire.
        /// </summary>
        public void addBalance(long change)
        {
            gameData.balance += change;
            gameData.save();

            if(onBalanceChanged != null)
            {
                onBalanceChanged();
            }
        }

        public void addPremiumBalance(long change)
        {
            gameData.premiumBalance += change;
            gameData.save();
        }

        public void addScore(long change)
        {
            gameData.score += change;
            gameData.save();
        }

        /// <summary>
        /// Returns true when bet is at most the balance, so betting the whole balance is allowed. A
        /// balance of 500 accepts a bet of 500 and rejects 501.
        /// </summary>
        public bool canBet(long bet)
        {
            if (bet <= gameData.balance)
            {
                return true;
            }
            return false;
        }

        public bool canPremiumBet(long bet)
        {
            if(bet <= gameData.premiumBalance)
            {
                return true;
            }
            return false;
        }

        public DateTime getNextCollectDate()
        {
            return gameData.nextCollectDate;
        }

        public DateTime getNextCoinStoreCollectDate()
        {
            return gameData.nextCoinStoreCollectDate;
        }

        public DateTime getLastPlayedDate()
        {
            return gameData.lastPlayedDate;
        }

        public int getConcurrentDaysPlayed()
        {
            return gameData.concurrentDaysPlayed;
        }

        public int getNumberOfFacebookFriends()
        {
            return gameData.numOfFacebookFriends;
        }

        public string getDailyBonusData()
        {
            return gameData.dailyBonusData;
        }

        /// <summary>
        /// Returns true only when the bronze, silver and gold keys all exist for this machine. For
        /// a MACHINE_TAG of m, the bronze key is BRONZE_JACKPOT_ENTRY_TAG + "_m".
        /// </summary>
        public bool hasProgressiveJackpotBeenSet(MachineSettings machineSettings)
        {
            string machineTagAddOn = "_" + machineSettings.MACHINE_TAG;

            if(PlayerPreferencesWriter.HasKey(ProgressiveJackpotPersistentData.BRONZE_JACKPOT_ENTRY_TAG + machineTagAddOn) &&
               PlayerPreferencesWriter.HasKey(ProgressiveJackpotPersistentData.SILVER_JACKPOT_ENTRY_TAG + machineTagAddOn) &&
               PlayerPreferencesWriter.HasKey(ProgressiveJackpotPersistentData.GOLD_JACKPOT_ENTRY_TAG + machineTagAddOn))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Requires the keys for jackpots 4 through 9 to all exist, each built with the same "_" +
        /// MACHINE_TAG suffix.
        /// </summary>
        public bool hasQuickJackpotBeenSet(MachineSettings machineSettings)
        {
            string machineTagAddOn = "_" + machineSettings.MACHINE_TAG;

            if(PlayerPreferencesWriter.HasKey(QuickHitJackpotPersistentData.QUICK_HIT_JACKPOT_4_ENTRY_TAG + machineTagAddOn) &&
               PlayerPreferencesWriter.HasKey(QuickHitJackpotPersistentData.QUICK_HIT_JACKPOT_5_ENTRY_TAG + machineTagAddOn) &&
               PlayerPreferencesWriter.HasKey(QuickHitJackpotPersistentData.QUICK_HIT_JACKPOT_6_ENTRY_TAG + machineTagAddOn) &&
               PlayerPreferencesWriter.HasKey(QuickHitJackpotPersistentData.QUICK_HIT_JACKPOT_7_ENTRY_TAG + machineTagAddOn) &&
               PlayerPreferencesWriter.HasKey(QuickHitJackpotPersistentData.QUICK_HIT_JACKPOT_8_ENTRY_TAG + machineTagAddOn) &&
               PlayerPreferencesWriter.HasKey(QuickHitJackpotPersistentData.QUICK_HIT_JACKPOT_9_ENTRY_TAG + machineTagAddOn))
            {
                return true;
            }

            return false;

        }


        public void setInitialQuickHitJackpots(MachineSettings machineSettings)
        {
            quickHitData.initQuickHitJackpots(machineSettings);
        }


        public void setInitialProgressiveJackpots(MachineSettings machineSettings)
        {
            progressiveJackpotData.initJackpots(machineSettings);
        }


        /// <summary>
        /// Checks for the stored key, not whether the in-memory jackpot differs from its default.
        /// </summary>
        public bool hasJackpotSet()
        {
            return gameData.hasKey(GameData.JACKPOT_ENTRY_TAG);
        }

        /// <summary>
        /// Date setters store the value and save it. GameData persists dates via ToBinary, so the
        /// DateTime Kind survives a reload.
        /// </summary>
        public void setNextCollectDate(DateTime nextCollectDate)
        {
            gameData.nextCollectDate = nextCollectDate;
            gameData.save();
        }

        public void setNextCollectCoinStoreDate(DateTime nextCollectDate)
        {
            gameData.nextCoinStoreCollectDate = nextCollectDate;
            gameData.save();
        }

        public void setLastPlayedDate(DateTime lastPlayedDate)
        {
            gameData.lastPlayedDate = lastPlayedDate;
            gameData.save();
        }

        public void setConcurrentDaysPlayed(int concurrentDaysPlayed)
        {
            gameData.concurrentDaysPlayed = concurrentDaysPlayed;
            gameData.save();
        }

        public void setNumberOfFacebookFriends(int numOfFBFriends)
        {
            gameData.numOfFacebookFriends = numOfFBFriends;
            gameData.save();
        }

        public long getBalance()
        {
            return gameData.balance;
        }

        public long getPremiumBalance()
        {
            return gameData.premiumBalance;
        }

        public int getLevel()
        {
            return gameData.level;
        }

        /// <summary>
        /// Adds without a bounds check; levelUp calls it with 1.
        /// </summary>
        public void addLevel(int levels)
        {
            gameData.level += levels;
            gameData.save();
        }

        public int getLastBetIndex()
        {
            // The default zero stands for the first step and gets overriden when loading
            return gameData.lastBet;
        }

        public int getLastPremiumBetIndex()
        {
            // The default zero stands for the first step and gets overriden when loading
            return gameData.lastPremiumBet;
        }

        public void setLastBetIndex(int lastBetIndex)
        {
            gameData.lastBet = lastBetIndex;
            gameData.save();
        }

        public void setLastPremiumBetIndex(int lastBetIndex)
        {
            gameData.lastPremiumBet = lastBetIndex;
            gameData.save();
        }

        public long getScore()
        {
            return gameData.score;
        }

        public long Jackpot
        {
            get { return gameData.jackpot; }
        }

        public bool hasSeenBonus()
        {
            return gameData.hasSeenBonus;
        }

        public void setHasSeenBonus(bool hasSeenBonus)
        {
            gameData.hasSeenBonus = hasSeenBonus;
            gameData.save();
        }

        /// <summary>
        /// Compares the score with LevelComponent's threshold for the current level. When the score
        /// reaches it, the score is set to 0 before addLevel, whose save persists both changes.
        /// With a threshold of 500 and a score of 520, the level rises by one and the score becomes
        /// 0, so the extra 20 is not carried over. Only one level is gained per call.
        /// </summary>
        public void levelUp()
        {
            double levelUpNeeded = LevelComponent.getLevelUpNeededScore(getLevel());

            if (levelUpNeeded <= getScore())
            {
                gameData.score = 0;
                addLevel(1);
            }
        }

        public string getDeviceId()
        {
            return gameData.deviceId;
        }
        /// <summary>
        /// Updates FacebookData in memory only; no save call is made here.
        /// </summary>
        public void setFacebookID(string fbid)
        {
            facebookData.fbid = fbid;
        }

        public string getFacebookID()
        {
            return facebookData.fbid;
        }

        public bool didConnectToFB()
        {
            return facebookData.didConnectToFB;
        }

        public void setDidConnectToFB(bool didConnectToFB)
        {
            facebookData.didConnectToFB = didConnectToFB;
        }

        /// <summary>
        /// Re-reads GameData from the store, overwriting in-memory fields whose keys exist, then
        /// loads FacebookData.
        /// </summary>
        public void load()
        {
            gameData.load();
            facebookData.Load();
        }

        public void loadFacebookData()
        {
            facebookData.Load();
        }

        /// <summary>
        /// Increments and saves at once, so each event costs a full GameData save.
        /// </summary>
        public void increaseEventCounter()
        {
            gameData.eventsCounter ++;
            gameData.save();
        }

        public long getEventCounter()
        {
            return gameData.eventsCounter;
        }

        public string getLastPlayedVersion()
        {
            return gameData.lastPlayedAppVersion;
        }
        /// <summary>
        /// save already writes GameConfig.data.APP_VERSION; setting the field too keeps the
        /// in-memory value equal to what is stored.
        /// </summary>
        public void updateLastPlayedVersion()
        {
            gameData.lastPlayedAppVersion = GameConfig.data.APP_VERSION;
            gameData.save();
        }

        public void setNotificationState(bool notificationState)
        {
            gameData.isNotificationOn = notificationState;
            gameData.save();
        }

        public void setDailyBonusData(string dailyBonusData)
        {
            gameData.dailyBonusData = dailyBonusData;
            gameData.save();
        }

        public bool getNotificationState()
        {
            return gameData.isNotificationOn;
        }

        /// <summary>
        /// The setter clamps into 0..1 before saving, so 1.3 becomes 1 and -0.2 becomes 0.
        /// </summary>
        public float musicVolume
        {
            get
            {
                return gameData.musicVolume;
            }

            set
            {
                gameData.musicVolume = Mathf.Clamp01(value);
                gameData.save();
            }
        }

        /// <summary>
        /// Each flag property below writes through to GameData and saves on every set, even when
        /// the value is unchanged.
        /// </summary>
        public bool seenCollectIndic
        {
            get
            {
                return gameData.seenCollectIndiciation;
            }

            set
            {
                gameData.seenCollectIndiciation = value;
                gameData.save();
            }
        }

        public bool hasTakenCoinStoreBonus
        {
            get
            {
                return gameData.hasTakenCoinStoreBonus;
            }

            set
            {
                gameData.hasTakenCoinStoreBonus = value;
                gameData.save();
            }
        }

        public float soundEffectVolume
        {
            get
            {
                return gameData.soundEffectVolume;
            }

            set
            {
                gameData.soundEffectVolume = Mathf.Clamp01(value);
                gameData.save();
            }
        }

        public bool seenPremiumCoinsMachineIndication
        {
            get
            {
                return gameData.seenPremiumMachineIndication;  
            }

            set
            {
                gameData.seenPremiumMachineIndication = value;
                gameData.save();
            }
        }
        public bool seenPremiumCoinsSpinIndication
        {
            get
            {
                return gameData.seenPremiumCoinsSpinIndication;
            }

            set
            {
                gameData.seenPremiumCoinsSpinIndication = value;
                gameData.save();
            }
        }

        public bool showMachinePreviewScreen
        {
            get
            {
                return gameData.showMachinePreviewScreen;
            }

            set
            {
                gameData.showMachinePreviewScreen = value;
                gameData.save();
            }
        }

        public bool quickSpinSelected
        {
            get
            {
                return gameData.quickSpinSelected;
            }

            set
            {
                gameData.quickSpinSelected = value;
                gameData.save();
            }
        }

        /// <summary>
        /// Flushes the store only when this object or the progressive jackpot store reports
        /// changes, then clears both flags whether or not it flushed.
        /// </summary>
        public void saveDirty()
        {
            if(isDirty || progressiveJackpotData.isDirty)
            {
                PlayerPreferencesWriter.Save();
            }

            isDirty = false;
            progressiveJackpotData.isDirty = false;

        }
    }
}
