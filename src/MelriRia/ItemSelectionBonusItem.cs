/*
 * Forwards clicks on the item's tk2d button to onItemPressed, passing the item itself. The item
 * selection bonus subscribes its press handler there. Nothing is sent while isEnabled is false or
 * when no handler is attached.
 */
using System;
using UnityEngine;
using MelriRia.Bonuses;

namespace MelriRia
{
  public class ItemSelectionBonusItem : MonoBehaviour
  {

    public tk2dUIItem button;
    public tk2dSprite sprite;
    public Animator animator;

		
    public Action<ItemSelectionBonusItem> onItemPressed;

    private bool isEnabled = true;

    void Start()
    {
      button.OnClick += handleClick;
    }

    void handleClick()
    {
      if (!isEnabled)
      {
        return;
      }
      if (onItemPressed != null)
      {
        onItemPressed(this);
      }
    }
  }
}
