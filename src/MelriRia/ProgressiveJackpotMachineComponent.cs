/*
 * Implements IJackpotMachineComponent with empty bodies: every method does nothing, updateOnTick
 * always returns false, and only the GUI object property stores a value.
 */
using UnityEngine;


namespace MelriRia {
    public class ProgressiveJackpotMachineComponent : IJackpotMachineComponent {
        public ProgressiveJackpotMachineComponent() {}

        public GameObject jackpotMachineGUIObjet { get; set; }
        
        public void setJackpots(long bet) {}
        public void setJackpotsOnJackpotWin(JackpotWin jackpotWin, long bet) {}
        public void refreshJackpots(long bet) {}
        public bool updateOnTick(float jackpotTickCounter) { return false; }
        public void setJackpotGUI() {}
        public void updateOnSpin(long bet) {}
    }
}
