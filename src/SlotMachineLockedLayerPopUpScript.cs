/*
 * Level-lock popup: setLevelText fills a three-line message, and OK closes the attached Screen.
 */
using UnityEngine;
using TMPro;
public class SlotMachineLockedLayerPopUpScript : MonoBehaviour {
    public TextMeshPro levelText;
    public tk2dUIItem okButton;

    MelriRia.Screen screen;

    private void Awake() {
        okButton.OnClick += onOkClick;
    }

    private void Start() {
        screen = GetComponent<MelriRia.Screen>();
    }

    private void onOkClick() {
        // Unsubscribes first so repeated clicks close the screen only once.
        okButton.OnClick -= onOkClick;
        screen.Close();
    }

    public void setLevelText(int level) {
        levelText.text = "YOU NEED TO REACH\n LEVEL " + level.ToString() + "\nTO OPEN THIS MACHINE" ;
    }
}
