/*
 * Keeps bronze, silver and gold progressive jackpot values per machine in PlayerPreferencesWriter,
 * under keys made of a tier tag, "_" and the machine tag. initJackpots must run for a machine
 * before its load methods, because they fall back to initial values recorded there. Saves mark the
 * object dirty but do not flush the writer.
 */
using System.Collections.Generic;
using UnityEngine;
namespace MelriRia
{
	public class ProgressiveJackpotPersistentData
	{
		public static readonly string BRONZE_JACKPOT_ENTRY_TAG="bronzejackpot";
		public static readonly string SILVER_JACKPOT_ENTRY_TAG="silverjackpot";
		public static readonly string GOLD_JACKPOT_ENTRY_TAG="goldjackpot";
		/// <summary>
		/// This is the only machine tag whose older, unsuffixed keys are copied into per-machine
		/// keys.
		/// </summary>
		public static readonly string BACKWARDS_COMPATIBILITY_PANDA_ARABIAN_SLOTS="arabianpandaslots";
		
		/// <summary>
		/// The initial jackpot for each machine tag, taken from settings and returned by the load
		/// methods when nothing is stored yet.
		/// </summary>
		private Dictionary<string,long> initialBronzeJackpots=new Dictionary<string, long>();
		private Dictionary<string,long> initialSilverJackpots=new Dictionary<string, long>();
		private Dictionary<string,long> initialGoldJackpots=new Dictionary<string, long>();
		
		/// <summary>
		/// Set by every save method, including migration copies; nothing in this class clears it.
		/// </summary>
		public bool isDirty;
		
		public void initJackpots(MachineSettings machineSettings)
		{
			// Migration runs first, so copied legacy values already exist by the time loads
			// happen.
			runBackwardsCompatibility(machineSettings);
			ProgressiveJackpotParams[] progressiveJackpots = machineSettings.data.jackpotConfiguration.progressiveJackpotConfig.progressiveJackpots;
			foreach(ProgressiveJackpotParams progressiveJackpot in progressiveJackpots)
			{
				switch(progressiveJackpot.jackpotType)
				{
				case eJackpotType.BRONZE:
					// The first registration for a machine wins; calling initJackpots again does
					// not replace the recorded initial value.
					if(!initialBronzeJackpots.ContainsKey(machineSettings.MACHINE_TAG))
					{
						initialBronzeJackpots.Add(machineSettings.MACHINE_TAG, progressiveJackpot.initialJackpot);
					}
					break;
				case eJackpotType.SILVER:
					if(!initialSilverJackpots.ContainsKey(machineSettings.MACHINE_TAG))
					{
						initialSilverJackpots.Add(machineSettings.MACHINE_TAG, progressiveJackpot.initialJackpot);
					}
					break;
				case eJackpotType.GOLD:
					if(!initialGoldJackpots.ContainsKey(machineSettings.MACHINE_TAG))
					{
						initialGoldJackpots.Add(machineSettings.MACHINE_TAG, progressiveJackpot.initialJackpot);
					}
					break;
				default:
					// Other jackpot types, such as the quick-hit tiers, are ignored here.
					break;
				}
			}
		}

		private void runBackwardsCompatibility(MachineSettings machineSettings)
		{
			// For example, the tag arabianpandaslots gives keys such as
			// bronzejackpot_arabianpandaslots.
			string JACKPOT_SUFFIX = "_"+machineSettings.MACHINE_TAG;
			
			if (machineSettings.MACHINE_TAG == BACKWARDS_COMPATIBILITY_PANDA_ARABIAN_SLOTS)
			{
				// A legacy value is copied only when the per-machine key is absent, so a value
				// already stored there is never overwritten; the legacy key is left in place.
				if(!PlayerPreferencesWriter.HasKey(BRONZE_JACKPOT_ENTRY_TAG + JACKPOT_SUFFIX) && PlayerPreferencesWriter.HasKey(BRONZE_JACKPOT_ENTRY_TAG))
				{
					saveBronzeJackpot(machineSettings.MACHINE_TAG, PlayerPreferencesWriter.GetLong(BRONZE_JACKPOT_ENTRY_TAG));
				}

				if(!PlayerPreferencesWriter.HasKey(SILVER_JACKPOT_ENTRY_TAG + JACKPOT_SUFFIX) && PlayerPreferencesWriter.HasKey(SILVER_JACKPOT_ENTRY_TAG))
				{
					saveSilverJackpot(machineSettings.MACHINE_TAG, PlayerPreferencesWriter.GetLong(SILVER_JACKPOT_ENTRY_TAG));
				}

				if (!PlayerPreferencesWriter.HasKey(GOLD_JACKPOT_ENTRY_TAG + JACKPOT_SUFFIX) && PlayerPreferencesWriter.HasKey(GOLD_JACKPOT_ENTRY_TAG))
				{
					saveGoldJackpot(machineSettings.MACHINE_TAG, PlayerPreferencesWriter.GetLong(GOLD_JACKPOT_ENTRY_TAG));
				}
			}
		}
		
		
		public long loadBronzeJackpot(string machineTag)
		{
			string JACKPOT_SUFFIX = "_"+machineTag;
			if(PlayerPreferencesWriter.HasKey(BRONZE_JACKPOT_ENTRY_TAG + JACKPOT_SUFFIX))
			{
				return PlayerPreferencesWriter.GetLong(BRONZE_JACKPOT_ENTRY_TAG + JACKPOT_SUFFIX);
			}else
			{
				// Throws KeyNotFoundException if initJackpots never registered this machine tag
				// for the bronze tier.
				return initialBronzeJackpots[machineTag];
			}			
		}
		
		public long loadSilverJackpot(string machineTag)
		{
			string JACKPOT_SUFFIX = "_"+machineTag;
			if(PlayerPreferencesWriter.HasKey(SILVER_JACKPOT_ENTRY_TAG + JACKPOT_SUFFIX))
			{
				return PlayerPreferencesWriter.GetLong(SILVER_JACKPOT_ENTRY_TAG + JACKPOT_SUFFIX);
			}else
			{
				return initialSilverJackpots[machineTag];
			}			
		}
		
		public long loadGoldJackpot(string machineTag)
		{
			string JACKPOT_SUFFIX = "_"+machineTag;
			if(PlayerPreferencesWriter.HasKey(GOLD_JACKPOT_ENTRY_TAG + JACKPOT_SUFFIX))
			{
				return PlayerPreferencesWriter.GetLong(GOLD_JACKPOT_ENTRY_TAG + JACKPOT_SUFFIX);
			}else
			{
				return initialGoldJackpots[machineTag];
			}			
		}
		
		public void saveBronzeJackpot(string machineTag, long newJackpotValue)
		{
			string JACKPOT_SUFFIX = "_"+machineTag;
			// Writes the value without calling Save on the writer, unlike the quick-hit data, and
			// sets isDirty.
			PlayerPreferencesWriter.SetLong(BRONZE_JACKPOT_ENTRY_TAG + JACKPOT_SUFFIX, newJackpotValue);
			isDirty = true;
		}
		
		public void saveSilverJackpot(string machineTag, long newJackpotValue)
		{
			string JACKPOT_SUFFIX = "_"+machineTag;
			PlayerPreferencesWriter.SetLong(SILVER_JACKPOT_ENTRY_TAG + JACKPOT_SUFFIX, newJackpotValue);
			isDirty = true;			
		}
		
		public void saveGoldJackpot(string machineTag, long newJackpotValue)
		{
			string JACKPOT_SUFFIX = "_"+machineTag;
			PlayerPreferencesWriter.SetLong(GOLD_JACKPOT_ENTRY_TAG + JACKPOT_SUFFIX, newJackpotValue);
			isDirty = true;			
		}
		
	}
}
