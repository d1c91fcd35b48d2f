/*
 * Holds seven quick-hit jackpot values, for three through nine, and persists them per machine in
 * PlayerPreferencesWriter under keys made of a tag, "_" and the machine tag. initQuickHitJackpots
 * seeds the fields from machine settings, load then raises each field to its stored value when
 * that is larger, and save writes all seven and flushes. Calling init before load makes the
 * configured initial jackpot a floor for stored values.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	public class QuickHitJackpotPersistentData : MonoBehaviour
	{
		/// <summary>
		/// These are key prefixes, each followed by "_" and the machine tag, for example
		/// quickHitJackpotThree_slot1.
		/// </summary>
		public static readonly string QUICK_HIT_JACKPOT_4_ENTRY_TAG = "quickHitJackpotFour";
		public static readonly string QUICK_HIT_JACKPOT_5_ENTRY_TAG = "quickHitJackpotFive";
		public static readonly string QUICK_HIT_JACKPOT_6_ENTRY_TAG = "quickHitJackpotSix";
		public static readonly string QUICK_HIT_JACKPOT_7_ENTRY_TAG = "quickHitJackpotSeven";
		public static readonly string QUICK_HIT_JACKPOT_8_ENTRY_TAG = "quickHitJackpotEight";
		public static readonly string QUICK_HIT_JACKPOT_9_ENTRY_TAG = "quickHitJackpotNine";
		public static readonly string QUICK_HIT_JACKPOT_3_ENTRY_TAG = "quickHitJackpotThree";
		
		
		/// <summary>
		/// These default to zero until they are seeded by initQuickHitJackpots or changed by load.
		/// </summary>
		public long quickHitJackpotThree;
		public long quickHitJackpotFour;
		public long quickHitJackpotFive;
		public long quickHitJackpotSix;
		public long quickHitJackpotSeven;
		public long quickHitJackpotEight;
		public long quickHitJackpotNine;
		
		/// <summary>
		/// Writes all seven keys, even for tiers the machine does not configure; those keep their
		/// current values, which are zero if never seeded.
		/// </summary>
		public void save(string MachineTag)
		{
			string JACKPOT_SUFFIX = "_"+MachineTag;
			PlayerPreferencesWriter.SetLong(QUICK_HIT_JACKPOT_3_ENTRY_TAG + JACKPOT_SUFFIX, quickHitJackpotThree);
			PlayerPreferencesWriter.SetLong(QUICK_HIT_JACKPOT_4_ENTRY_TAG + JACKPOT_SUFFIX, quickHitJackpotFour);
			PlayerPreferencesWriter.SetLong(QUICK_HIT_JACKPOT_5_ENTRY_TAG + JACKPOT_SUFFIX, quickHitJackpotFive);
			PlayerPreferencesWriter.SetLong(QUICK_HIT_JACKPOT_6_ENTRY_TAG + JACKPOT_SUFFIX, quickHitJackpotSix);
			PlayerPreferencesWriter.SetLong(QUICK_HIT_JACKPOT_7_ENTRY_TAG + JACKPOT_SUFFIX, quickHitJackpotSeven);
			PlayerPreferencesWriter.SetLong(QUICK_HIT_JACKPOT_8_ENTRY_TAG + JACKPOT_SUFFIX, quickHitJackpotEight);
			PlayerPreferencesWriter.SetLong(QUICK_HIT_JACKPOT_9_ENTRY_TAG + JACKPOT_SUFFIX, quickHitJackpotNine);

			// Flushes immediately, unlike the progressive jackpot saves.
			PlayerPreferencesWriter.Save();
		}
		
		/// <summary>
		/// Load never lowers a field: it keeps the larger of the stored and current values. For
		/// example, with a current value of 500, a stored 300 keeps 500 and a stored 800 gives 800.
		/// A missing key leaves the field unchanged.
		/// </summary>
		public void load(string MachineTag)
		{
			string JACKPOT_SUFFIX = "_"+MachineTag;
			if (PlayerPreferencesWriter.HasKey(QUICK_HIT_JACKPOT_3_ENTRY_TAG+JACKPOT_SUFFIX))
			{
				long saveJackpotThree = PlayerPreferencesWriter.GetLong(QUICK_HIT_JACKPOT_3_ENTRY_TAG + JACKPOT_SUFFIX);
				if (saveJackpotThree < quickHitJackpotThree)
					saveJackpotThree = quickHitJackpotThree;
				quickHitJackpotThree = saveJackpotThree;
			}
			if (PlayerPreferencesWriter.HasKey(QUICK_HIT_JACKPOT_4_ENTRY_TAG+JACKPOT_SUFFIX))
			{
				long saveJackpotFour = PlayerPreferencesWriter.GetLong(QUICK_HIT_JACKPOT_4_ENTRY_TAG + JACKPOT_SUFFIX);
				if (saveJackpotFour < quickHitJackpotFour)
					saveJackpotFour = quickHitJackpotFour;
				quickHitJackpotFour = saveJackpotFour;
			}

			if (PlayerPreferencesWriter.HasKey(QUICK_HIT_JACKPOT_5_ENTRY_TAG+JACKPOT_SUFFIX))
			{
				long saveJackpotFive = PlayerPreferencesWriter.GetLong(QUICK_HIT_JACKPOT_5_ENTRY_TAG + JACKPOT_SUFFIX);
				if (saveJackpotFive < quickHitJackpotFive)
					saveJackpotFive = quickHitJackpotFive;
				quickHitJackpotFive = saveJackpotFive;
			}
			
			if (PlayerPreferencesWriter.HasKey(QUICK_HIT_JACKPOT_6_ENTRY_TAG+JACKPOT_SUFFIX))
			{
				long saveJackpotSix = PlayerPreferencesWriter.GetLong(QUICK_HIT_JACKPOT_6_ENTRY_TAG + JACKPOT_SUFFIX);
				if (saveJackpotSix < quickHitJackpotSix)
					saveJackpotSix = quickHitJackpotSix;
				quickHitJackpotSix = saveJackpotSix;
			}
			if (PlayerPreferencesWriter.HasKey(QUICK_HIT_JACKPOT_7_ENTRY_TAG+JACKPOT_SUFFIX))
			{
				long saveJackpotSeven = PlayerPreferencesWriter.GetLong(QUICK_HIT_JACKPOT_7_ENTRY_TAG + JACKPOT_SUFFIX);
				if (saveJackpotSeven < quickHitJackpotSeven)
					saveJackpotSeven = quickHitJackpotSeven;
				quickHitJackpotSeven = saveJackpotSeven;
			}
			if (PlayerPreferencesWriter.HasKey(QUICK_HIT_JACKPOT_8_ENTRY_TAG+JACKPOT_SUFFIX))
			{
				long saveJackpotEight = PlayerPreferencesWriter.GetLong(QUICK_HIT_JACKPOT_8_ENTRY_TAG + JACKPOT_SUFFIX);
				if (saveJackpotEight < quickHitJackpotEight)
					saveJackpotEight = quickHitJackpotEight;
				quickHitJackpotEight = saveJackpotEight;
			}

			if (PlayerPreferencesWriter.HasKey(QUICK_HIT_JACKPOT_9_ENTRY_TAG+JACKPOT_SUFFIX))
			{
				long saveJackpotNine = PlayerPreferencesWriter.GetLong(QUICK_HIT_JACKPOT_9_ENTRY_TAG + JACKPOT_SUFFIX);
				if (saveJackpotNine < quickHitJackpotNine)
					saveJackpotNine = quickHitJackpotNine;
				quickHitJackpotNine = saveJackpotNine;
			}
		}	
		
		/// <summary>
		/// Overwrites the fields even if load has already run, so call it before load to keep
		/// stored progress.
		/// </summary>
		public void initQuickHitJackpots(MachineSettings machineSettings)
		{
			QuickHitJackpotParams[] quickHitJackpots = machineSettings.data.jackpotConfiguration.quickHitJackpotConfig.quickHitJackpots;
			foreach(QuickHitJackpotParams quickHitJackpot in quickHitJackpots)
			{
				// Assigns unconditionally, so a later entry of the same type overwrites an earlier
				// one.
				switch(quickHitJackpot.jackpotType)
				{
				case eJackpotType.QUICK_HIT_JACKPOT_3:
					quickHitJackpotThree = quickHitJackpot.initialJackpot;
					break;
				case eJackpotType.QUICK_HIT_JACKPOT_4:
					quickHitJackpotFour = quickHitJackpot.initialJackpot;
					break;
				case eJackpotType.QUICK_HIT_JACKPOT_5:
					quickHitJackpotFive = quickHitJackpot.initialJackpot;
					break;
				case eJackpotType.QUICK_HIT_JACKPOT_6:
					quickHitJackpotSix = quickHitJackpot.initialJackpot;
					break;
				case eJackpotType.QUICK_HIT_JACKPOT_7:
					quickHitJackpotSeven = quickHitJackpot.initialJackpot;
					break;
				case eJackpotType.QUICK_HIT_JACKPOT_8:
					quickHitJackpotEight = quickHitJackpot.initialJackpot;
					break;
				case eJackpotType.QUICK_HIT_JACKPOT_9:
					quickHitJackpotNine = quickHitJackpot.initialJackpot;
					break;
				// Other types, such as the progressive tiers, leave all fields unchanged.
				default:
					break;
				}
			}
		}
	}
}
