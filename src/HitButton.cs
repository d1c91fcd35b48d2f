/*
 * Turns a tk2d press-down on this object's UIItem into an OnClick event, so it fires on touch
 * rather than on release.
 */
using System;
using UnityEngine;

public class HitButton : MonoBehaviour
{
    public EventHandler OnClick;

    void Start()
    {
        tk2dUIItem button = GetComponent<tk2dUIItem>();
        button.OnDown += OnButtonDown;
    }

    void Update()
    {

    }

    private void OnButtonDown()
    {
        if (OnClick != null)
        {
            OnClick(this, EventArgs.Empty);
        }
    }
}
