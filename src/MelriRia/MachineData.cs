/*
 * Keeps one machine's jackpot amount in player preferences, under a key made from the machine name
 * and the "jackpot" tag. The constructor sets the built-in default and then replaces it with the
 * stored value when one exists. Every assignment through Jackpot writes the value and flushes it
 * at once.
 */
using UnityEngine;

namespace MelriRia
{
    public class MachineData : IMachineData
    {
        public const long INITIAL_DEFAULT_JACKPOT = 1000000;

        public MachineData(string machineName)
        {
            this.machineName = machineName;
            // The default is set before load, so a machine with no stored key keeps 1000000.
            _Jackpot = INITIAL_DEFAULT_JACKPOT;
            load();
        }

        public static readonly string JACKPOT_ENTRY_TAG = "jackpot";

        private long _Jackpot;
        private long _BronzeJackpot;
        private long _SilverJackpot;
        private long _GoldJackpot;

        private string machineName;

        public long Jackpot {
            get {
                return _Jackpot;
            }
            set {
                _Jackpot = value;
                // Each assignment stores the value and flushes it, so repeated updates each cause
                // a save.
                save();
            }
        }

        public bool hasJackpotBeenSet() {
            if (PlayerPreferencesWriter.HasKey(getKeyName(JACKPOT_ENTRY_TAG))) {
                return true;
            }
            return false;
        }

        private void save()
        {
            PlayerPreferencesWriter.SetLong(getKeyName(JACKPOT_ENTRY_TAG), _Jackpot);
            PlayerPreferencesWriter.Save();
        }

        private string getKeyName(string key) {
            // Example: machineName "A" with tag "jackpot" gives key "A_jackpot". Machines with the
            // same name share one stored jackpot.
            return machineName + "_" + key;
        }

        private void load() {
            if (PlayerPreferencesWriter.HasKey(getKeyName(JACKPOT_ENTRY_TAG)))
            {
                _Jackpot = PlayerPreferencesWriter.GetLong(getKeyName(JACKPOT_ENTRY_TAG));
            }
            LogManager.sharedManager.Log("Machine " + machineName + " data loaded");
        }
    }
}
