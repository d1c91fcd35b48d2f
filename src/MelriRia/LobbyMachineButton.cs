/*
 * Passes a click on its tk2d button on as the configured machineName, through onMachinePress,
 * which LobbyGUI assigns in its Awake.
 */
using UnityEngine;
using System;

namespace MelriRia {
    public class LobbyMachineButton : MonoBehaviour {
        public tk2dUIItem button;
        public string machineName;

        public Action<string> onMachinePress;

        void Awake() {
            button.OnClick += onButtonPress;
        }

        void onButtonPress() {
            onMachinePress(machineName);
        }

        void Update() {
            
        }
    }
}
