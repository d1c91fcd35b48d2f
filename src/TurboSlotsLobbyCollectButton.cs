/*
 * Lobby collect button that shows a collect sprite when ready or a countdown string otherwise, and
 * passes presses to OnCollectPress.
 */
using System;
using UnityEngine;

public class TurboSlotsLobbyCollectButton : MonoBehaviour {
    public tk2dUIItem button;
    public tk2dTextMesh textMesh;
    public tk2dSprite buttonGraphic;
    public GameObject collectSprite;
    public Action OnCollectPress;

    bool isActive;

    void Start() {
        button.OnDown += onCollect;
    }

    void onCollect() {
        OnCollectPress();
    }

    public void Display(bool canCollect, string newTimeString) {
        // The ready state resets the graphic and text to opaque white and clears the timer text.
        if (canCollect) {
            isActive = true;
            buttonGraphic.color = new Color(1f, 1f, 1f, 1f);
            textMesh.color = new Color(1f, 1f, 1f, 1f);
            gameObject.SetActive(true);
            collectSprite.SetActive(true);
            textMesh.text = string.Empty;
        } else {
            collectSprite.SetActive(false);
            textMesh.text = newTimeString;
        }
    }

    public void setEnabled(bool isEnabled) {
        button.enabled = isEnabled;
        
        if (isEnabled) {
            collectSprite.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
        } else {
            // When disabled the sprite stays visible at half alpha rather than being hidden.
            collectSprite.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 0.5f);

        }
    }

    void Update() {
        
    }
}
