/*
 * Holds the player's persistent game state (coin and premium balances, score, level, bets, collect
 * dates, settings flags and volumes) and moves it to and from PlayerPreferencesWriter under the
 * string keys declared at the top. The constructor seeds both balances from GameConfig.data, and
 * field initialisers supply the other defaults. load then overwrites only the fields whose keys
 * exist, so a fresh install keeps those defaults. save writes the record back in one pass and ends
 * with a single PlayerPreferencesWriter.Save call. Both balance properties clamp negative values
 * to zero, and that clamp also applies to values read during load.
 */
using UnityEngine;

namespace MelriRia
{
    public class GameData
    {
        
        /// <summary>
        /// These are the key names used in the preferences store. Changing any of these strings
        /// leaves data saved under the old key unread, because load looks up exactly these names.
        /// </summary>
        public static readonly string BALANCE_ENTRY_TAG =   "balance";
        public static readonly string COLLECT_INDIC_SEEN_TAG = "collectIndicSeen" ;
        
        /// <summary>
        /// Default for the jackpot field, kept whenever no jackpot key is found in the store.
        /// </summary>
        public const long INITIAL_DEFAULT_JACKPOT = 1000000;

        public static readonly int INITIAL_SCORE = 0;
        

        public static readonly string PREMIUM_BALANCE_ENTRY_TAG = "premium_balance";
        public static readonly string PREMIUM_BET_MACHINE_INDICAITON_SEEN_TAG = "premuim_bet_machine_indication";
        public static readonly string PREMIUM_BET_SPIN_INDICATION_SEEN_TAG = "premium_bet_spin_indication";

        public static readonly string SCORE_ENTRY_TAG = "score";
        public static readonly string LEVEL_ENTRY_TAG = "level";
        public static readonly string LAST_BET_ENTRY_TAG = "lastBet";
        public static readonly string LAST_PREMIUM_BET_ENTRY_TAG = "lastPremiumBet";
        public static readonly string JACKPOT_ENTRY_TAG = "jackpot";

        /// <summary>
        /// Date keys hold DateTime.ToBinary() as decimal text, not a formatted date. load parses
        /// them back with Convert.ToInt64 and DateTime.FromBinary.
        /// </summary>
        public static readonly string NEXT_COLLECT_ENTRY_TAG = "nextCollectDate";
        public static readonly string NEXT_COIN_STORE_COLLECT_ENTRY_TAG = "nextCoinStoreCollectDate";
        public static readonly string LAST_PLAYED_DATE_ENTRY_TAG = "lastPlayedDate";
        public static readonly string CONCURRENT_DAYS_PLAYED_ENTRY_TAG = "concurrentDaysPlayed";

        public static readonly string NUMBER_OF_FACEBOOK_FRIENDS = "NumOfFBFriends";

        public static readonly string DEVICE_ID_ENTRY_TAG = "deviceId";

        /// <summary>
        /// This flag is stored as an int rather than a bool, unlike the other flags.
        /// </summary>
        public static readonly string SEEN_BONUS_ENTRY_TAG = "hasSeenBonus";
        public static readonly string TOOK_COIN_STORE_BONUS = "hasTakenCoinStoreBonus";

        public static readonly string EVENT_COUNTER_ENTRY_TAG = "eventCounter";
        
        public static readonly string LAST_PLAYED_APP_VERSION = "lastPlayedAppVersion";

        public static readonly string LAST_NOTIFICATION_STATE_TAG = "lastNotificationStateTag";

        public static readonly string SOUND_EFFECT_VOLUME_TAG = "soundEffectVolume";
        public static readonly string MUSIC_VOLUME_TAG = "musicVolume";

        public static readonly string   SPIN_ID_TAG                         = "spinId";

        public static readonly string SHOW_MACHIME_PREVIEW_SCREEN_TAG = "showPreviewScreen";


        public static readonly string QUICK_SPIN_SELECTED_TAG = "quickSpinSelected";

        public static readonly string DAILY_BONUS_DATA_TAG  = "dailyBonusData";
        
        /// <summary>
        /// Starting level used by the level field initialiser; load replaces it when a level key
        /// exists.
        /// </summary>
        public static readonly int INITIAL_LEVEL = 1;

        /// <summary>
        /// Backing fields for the clamped balance properties. The constructor writes them directly,
        /// so a starting value taken from GameConfig.data is not clamped.
        /// </summary>
        private long _balance;
        private long _premiumBalance;

        public long score;
        public long jackpot = INITIAL_DEFAULT_JACKPOT;
        public int level = INITIAL_LEVEL;

        /// <summary>
        /// These hold bet indexes, not amounts, as Player's getLastBetIndex treats them; 0 is the
        /// first step.
        /// </summary>
        public int lastBet;
        public int lastPremiumBet;

        /// <summary>
        /// Each date defaults to the time the object is built, in local time, and keeps that value
        /// when no key is stored.
        /// </summary>
        public System.DateTime nextCollectDate = System.DateTime.Now;
        public System.DateTime nextCoinStoreCollectDate = System.DateTime.Now;
        public System.DateTime lastPlayedDate = System.DateTime.Now;
        public int concurrentDaysPlayed;
        public int numOfFacebookFriends;

        public string deviceId;

        public bool hasSeenBonus;

        public long eventsCounter;

        public string lastPlayedAppVersion = "0.0.0.0";

        public bool isNotificationOn = true;

        /// <summary>
        /// Volume defaults. Player's setters clamp new values into 0..1, but load takes whatever
        /// float was stored.
        /// </summary>
        public float soundEffectVolume = 0.5f;
        public float musicVolume = 0.75f;

        private string   spinId;

        public bool seenCollectIndiciation;

        public bool hasTakenCoinStoreBonus;

        public bool seenPremiumMachineIndication;
        public bool seenPremiumCoinsSpinIndication;

        public bool showMachinePreviewScreen;

        public bool quickSpinSelected;

        /// <summary>
        /// Opaque string passed through from Player; null means save has nothing to write for it.
        /// </summary>
        public string dailyBonusData;

        /// <summary>
        /// The setter stores the value, then replaces any negative result with 0. A balance of 100
        /// with += -250 gives -150, which is stored as 0.
        /// </summary>
        public long balance
        {
            get { return _balance; }
            set
            {
                _balance = value;
                if (_balance < 0)
                {
                    _balance = 0;
                }
            }
        }

        /// <summary>
        /// Same floor at 0 as balance, applied to the premium currency.
        /// </summary>
        public long premiumBalance
        {
            get { return _premiumBalance; }
            set
            {
                _premiumBalance = value;
                if (_premiumBalance < 0)
                {
                    _premiumBalance = 0;
                }
            }
        }

        /// <summary>
        /// This only seeds the balances; nothing is read from storage until load is called.
        /// </summary>
        public GameData()
        {
            _balance = GameConfig.data.STARTING_BALANCE;
            _premiumBalance = GameConfig.data.STARTING_PREMIUM_BALANCE;
        }

        /// <summary>
        /// Writes every persisted field, then calls PlayerPreferencesWriter.Save once at the end.
        /// Player calls this after each single-field change, so the full record is rewritten every
        /// time.
        /// </summary>
        public void save()
        {
            PlayerPreferencesWriter.SetLong(BALANCE_ENTRY_TAG, balance);
            PlayerPreferencesWriter.SetLong(PREMIUM_BALANCE_ENTRY_TAG, premiumBalance);
            PlayerPreferencesWriter.SetLong(SCORE_ENTRY_TAG, score);
            PlayerPreferencesWriter.SetInt(LEVEL_ENTRY_TAG, level);
            // Dates are written as the 64-bit ToBinary value in text form. That value keeps the
            // DateTime Kind, so FromBinary in load can restore it.
            PlayerPreferencesWriter.SetString(NEXT_COLLECT_ENTRY_TAG, nextCollectDate.ToBinary().ToString());
            PlayerPreferencesWriter.SetString(NEXT_COIN_STORE_COLLECT_ENTRY_TAG, nextCoinStoreCollectDate.ToBinary().ToString());
            PlayerPreferencesWriter.SetString(LAST_PLAYED_DATE_ENTRY_TAG, lastPlayedDate.ToBinary().ToString());
            PlayerPreferencesWriter.SetInt(CONCURRENT_DAYS_PLAYED_ENTRY_TAG, concurrentDaysPlayed);
            PlayerPreferencesWriter.SetInt(NUMBER_OF_FACEBOOK_FRIENDS, numOfFacebookFriends);
            PlayerPreferencesWriter.SetString(DEVICE_ID_ENTRY_TAG, deviceId);
            // This flag is written as 1 or 0 with SetInt, unlike the SetBool flags below; load
            // treats any nonzero value as true.
            PlayerPreferencesWriter.SetInt(SEEN_BONUS_ENTRY_TAG, hasSeenBonus ? 1 : 0);
            PlayerPreferencesWriter.SetInt(LAST_BET_ENTRY_TAG, lastBet);
            PlayerPreferencesWriter.SetInt(LAST_PREMIUM_BET_ENTRY_TAG, lastPremiumBet);
            PlayerPreferencesWriter.SetLong(EVENT_COUNTER_ENTRY_TAG, eventsCounter);
            // Writes the running app version from GameConfig.data, not the lastPlayedAppVersion
            // field, so after any save the store holds the current version.
            PlayerPreferencesWriter.SetString(LAST_PLAYED_APP_VERSION, GameConfig.data.APP_VERSION);
            PlayerPreferencesWriter.SetBool(LAST_NOTIFICATION_STATE_TAG, isNotificationOn);
            PlayerPreferencesWriter.SetFloat(SOUND_EFFECT_VOLUME_TAG, soundEffectVolume);
            PlayerPreferencesWriter.SetFloat(MUSIC_VOLUME_TAG, musicVolume);
            PlayerPreferencesWriter.SetBool(COLLECT_INDIC_SEEN_TAG, seenCollectIndiciation);
            PlayerPreferencesWriter.SetBool(TOOK_COIN_STORE_BONUS, hasTakenCoinStoreBonus);
            PlayerPreferencesWriter.SetBool(PREMIUM_BET_MACHINE_INDICAITON_SEEN_TAG, seenPremiumMachineIndication);
            PlayerPreferencesWriter.SetBool(PREMIUM_BET_SPIN_INDICATION_SEEN_TAG, seenPremiumCoinsSpinIndication);
            PlayerPreferencesWriter.SetBool(SHOW_MACHIME_PREVIEW_SCREEN_TAG, showMachinePreviewScreen);
            PlayerPreferencesWriter.SetBool(QUICK_SPIN_SELECTED_TAG,quickSpinSelected);
            // A null dailyBonusData is skipped rather than written. Any value stored earlier stays
            // in the store and comes back on the next load.
            if(dailyBonusData != null)
            {
                PlayerPreferencesWriter.SetString(DAILY_BONUS_DATA_TAG,dailyBonusData);
            }
            PlayerPreferencesWriter.Save();
        }

        /// <summary>
        /// Checks the shared preferences store, not this object's fields, so it answers for any
        /// key, including keys that other classes write.
        /// </summary>
        public bool hasKey(string key)
        {
            return PlayerPreferencesWriter.HasKey(key);
        }


        /// <summary>
        /// Reads each key only when HasKey reports it, so absent keys leave the current field
        /// values untouched. Later blocks also write the defaults for missing keys, so the first
        /// run creates them in storage. Called from the Player constructor and again from
        /// Player.load.
        /// </summary>
        public void load()
        {
            if (PlayerPreferencesWriter.HasKey(BALANCE_ENTRY_TAG))
            {
                // Goes through the property setter, so a stored negative balance loads as 0.
                balance = PlayerPreferencesWriter.GetLong(BALANCE_ENTRY_TAG);
            }

            if(PlayerPreferencesWriter.HasKey(PREMIUM_BALANCE_ENTRY_TAG))
            {
                premiumBalance = PlayerPreferencesWriter.GetLong(PREMIUM_BALANCE_ENTRY_TAG);
            }

            if (PlayerPreferencesWriter.HasKey(JACKPOT_ENTRY_TAG))
            {
                jackpot = PlayerPreferencesWriter.GetLong(JACKPOT_ENTRY_TAG);
            }

            if (PlayerPreferencesWriter.HasKey(SCORE_ENTRY_TAG))
            {
                score = PlayerPreferencesWriter.GetLong(SCORE_ENTRY_TAG);
            }
            if (PlayerPreferencesWriter.HasKey(LEVEL_ENTRY_TAG))
            {
                level = PlayerPreferencesWriter.GetInt(LEVEL_ENTRY_TAG);
            }
            if (PlayerPreferencesWriter.HasKey(LAST_BET_ENTRY_TAG))
            {
                lastBet = PlayerPreferencesWriter.GetInt(LAST_BET_ENTRY_TAG);
            }
            if (PlayerPreferencesWriter.HasKey(LAST_PREMIUM_BET_ENTRY_TAG))
            {
                lastPremiumBet = PlayerPreferencesWriter.GetInt(LAST_PREMIUM_BET_ENTRY_TAG);
            }
            if (PlayerPreferencesWriter.HasKey(NEXT_COLLECT_ENTRY_TAG))
            {
                // Convert.ToInt64 throws FormatException on text that is not an integer. That
                // would end load here and leave every later field unread.
                long dateBackup = System.Convert.ToInt64(PlayerPreferencesWriter.GetString(NEXT_COLLECT_ENTRY_TAG));
                nextCollectDate = System.DateTime.FromBinary(dateBackup);
            }
            if (PlayerPreferencesWriter.HasKey(NEXT_COIN_STORE_COLLECT_ENTRY_TAG))
            {
                long dateBackup = System.Convert.ToInt64(PlayerPreferencesWriter.GetString(NEXT_COIN_STORE_COLLECT_ENTRY_TAG));
                nextCoinStoreCollectDate = System.DateTime.FromBinary(dateBackup);
            }
            if (PlayerPreferencesWriter.HasKey(LAST_PLAYED_DATE_ENTRY_TAG))
            {
                long dateBackup = System.Convert.ToInt64(PlayerPreferencesWriter.GetString(LAST_PLAYED_DATE_ENTRY_TAG));
                lastPlayedDate = System.DateTime.FromBinary(dateBackup);
            }

            if (PlayerPreferencesWriter.HasKey(CONCURRENT_DAYS_PLAYED_ENTRY_TAG))
            {
                concurrentDaysPlayed = PlayerPreferencesWriter.GetInt(CONCURRENT_DAYS_PLAYED_ENTRY_TAG);
            }

            if (PlayerPreferencesWriter.HasKey(NUMBER_OF_FACEBOOK_FRIENDS))
            {
                numOfFacebookFriends = PlayerPreferencesWriter.GetInt(NUMBER_OF_FACEBOOK_FRIENDS);
            }

            if (PlayerPreferencesWriter.HasKey(SEEN_BONUS_ENTRY_TAG))
            {
                // Any nonzero int reads as true, matching the 1 or 0 that save writes.
                hasSeenBonus = PlayerPreferencesWriter.GetInt(SEEN_BONUS_ENTRY_TAG) == 0 ? false : true;
            }

            // Unlike the branches below, the missing-key write here is not followed by its own
            // Save call. It is flushed by whichever Save runs next.
            if (PlayerPreferencesWriter.HasKey(EVENT_COUNTER_ENTRY_TAG))
            {
                eventsCounter = PlayerPreferencesWriter.GetLong(EVENT_COUNTER_ENTRY_TAG);
            }
            else
            {
                // on first time, just set the event counter to zero.
                PlayerPreferencesWriter.SetLong(EVENT_COUNTER_ENTRY_TAG, eventsCounter);
            }

            if (PlayerPreferencesWriter.HasKey(DEVICE_ID_ENTRY_TAG))
            {
                deviceId = PlayerPreferencesWriter.GetString(DEVICE_ID_ENTRY_TAG);
            }
            else
            {
                // On the first load without a stored id, a random GUID is made and saved at once.
                // Every later load then returns that same id until the key is removed.
                deviceId = System.Guid.NewGuid().ToString();
                PlayerPreferencesWriter.SetString(DEVICE_ID_ENTRY_TAG, deviceId);
                PlayerPreferencesWriter.Save();
            }

            if (PlayerPreferencesWriter.HasKey(LAST_PLAYED_APP_VERSION))
            {
                this.lastPlayedAppVersion = PlayerPreferencesWriter.GetString(LAST_PLAYED_APP_VERSION);
            }
            else
            {
                // With no recorded version, the running version is recorded, and the field is read
                // back from the store so both agree.
                PlayerPreferencesWriter.SetString(LAST_PLAYED_APP_VERSION, GameConfig.data.APP_VERSION);
                this.lastPlayedAppVersion = PlayerPreferencesWriter.GetString(LAST_PLAYED_APP_VERSION);
                PlayerPreferencesWriter.Save();
            }

            // For these settings, a missing key is filled with the current field default and
            // saved, so the stored value exists from the first run onward.
            if (PlayerPreferencesWriter.HasKey(LAST_NOTIFICATION_STATE_TAG))
            {
                isNotificationOn = PlayerPreferencesWriter.GetBool(LAST_NOTIFICATION_STATE_TAG);
            }
            else
            {
                PlayerPreferencesWriter.SetBool(LAST_NOTIFICATION_STATE_TAG, isNotificationOn);
                PlayerPreferencesWriter.Save();
            }

            if (PlayerPreferencesWriter.HasKey(SOUND_EFFECT_VOLUME_TAG))
            {
                soundEffectVolume = PlayerPreferencesWriter.GetFloat(SOUND_EFFECT_VOLUME_TAG);
            }
            else
            {
                PlayerPreferencesWriter.SetFloat(SOUND_EFFECT_VOLUME_TAG, soundEffectVolume);
                PlayerPreferencesWriter.Save();
            }

            if (PlayerPreferencesWriter.HasKey(MUSIC_VOLUME_TAG))
            {
                musicVolume = PlayerPreferencesWriter.GetFloat(MUSIC_VOLUME_TAG);
            }
            else
            {
                PlayerPreferencesWriter.SetFloat(MUSIC_VOLUME_TAG, musicVolume);
                PlayerPreferencesWriter.Save();
            }

            if (PlayerPreferencesWriter.HasKey(COLLECT_INDIC_SEEN_TAG))
            {
                seenCollectIndiciation = PlayerPreferencesWriter.GetBool(COLLECT_INDIC_SEEN_TAG);
            }
            else
            {
                // Writes false directly rather than the field. The field's own default is also
                // false, so the in-memory and stored values match.
                PlayerPreferencesWriter.SetBool(COLLECT_INDIC_SEEN_TAG, false);
                PlayerPreferencesWriter.Save();
            }

            if (PlayerPreferencesWriter.HasKey(TOOK_COIN_STORE_BONUS))
            {
                hasTakenCoinStoreBonus = PlayerPreferencesWriter.GetBool(TOOK_COIN_STORE_BONUS);
            }
            else
            {
                PlayerPreferencesWriter.SetBool(TOOK_COIN_STORE_BONUS,false);
                PlayerPreferencesWriter.Save();
            }

            if (PlayerPreferencesWriter.HasKey(PREMIUM_BET_MACHINE_INDICAITON_SEEN_TAG))
            {
                seenPremiumMachineIndication = PlayerPreferencesWriter.GetBool(PREMIUM_BET_MACHINE_INDICAITON_SEEN_TAG);
            }
            else
            {
                PlayerPreferencesWriter.SetBool(PREMIUM_BET_MACHINE_INDICAITON_SEEN_TAG, seenPremiumMachineIndication);
                PlayerPreferencesWriter.Save();
            }

            if(PlayerPreferencesWriter.HasKey(PREMIUM_BET_SPIN_INDICATION_SEEN_TAG))
            {
                seenPremiumCoinsSpinIndication = PlayerPreferencesWriter.GetBool(PREMIUM_BET_SPIN_INDICATION_SEEN_TAG);
            }
            else
            {
                PlayerPreferencesWriter.SetBool(PREMIUM_BET_SPIN_INDICATION_SEEN_TAG, seenPremiumCoinsSpinIndication);
                PlayerPreferencesWriter.Save();
            }

            if(PlayerPreferencesWriter.HasKey(SHOW_MACHIME_PREVIEW_SCREEN_TAG))
            {
                showMachinePreviewScreen = PlayerPreferencesWriter.GetBool(SHOW_MACHIME_PREVIEW_SCREEN_TAG);
            }
            else
            {
                PlayerPreferencesWriter.SetBool(SHOW_MACHIME_PREVIEW_SCREEN_TAG, showMachinePreviewScreen);
                PlayerPreferencesWriter.Save();
            }

            if(PlayerPreferencesWriter.HasKey(QUICK_SPIN_SELECTED_TAG))
            {
                quickSpinSelected = PlayerPreferencesWriter.GetBool(QUICK_SPIN_SELECTED_TAG);
            }
            else
            {
                PlayerPreferencesWriter.SetBool(QUICK_SPIN_SELECTED_TAG,quickSpinSelected);
                PlayerPreferencesWriter.Save();
            }

            if(PlayerPreferencesWriter.HasKey(DAILY_BONUS_DATA_TAG))
            {
                dailyBonusData = PlayerPreferencesWriter.GetString(DAILY_BONUS_DATA_TAG);
            }

            // deviceId is set by this point, because both branches of the device id block assign
            // it.
            LogManager.sharedManager.Log("Player " + deviceId + " data loaded");
        }
     }
}
