/*
 * Intro dialog that hides itself when its Go button is pressed, then raises OnDialogClose, which
 * the pinata controller uses to start play.
 */
using System;
using UnityEngine;

public class StartDialog : MonoBehaviour
{
    public GoButton _goButton;

    public EventHandler OnDialogClose;

    void Start()
    {
        _goButton.OnClick += GoButtonClicked;
    }

    void Update()
    {
    }

    void GoButtonClicked(object sender, EventArgs args)
    {
        this.gameObject.SetActive(false);

        if (OnDialogClose != null)
        {
            OnDialogClose(this, EventArgs.Empty);
        }
    }
}
