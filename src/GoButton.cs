/*
 * Relays a tk2d press-down on this object's UIItem, not a full click, as an OnClick event with
 * empty arguments.
 */
using System;
using UnityEngine;

public class GoButton : MonoBehaviour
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
