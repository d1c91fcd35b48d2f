/*
 * Shows a power level through the height of a fill sprite's clip rectangle; LowerBar subtracts
 * amount from that height and RaiseBar adds it.
 */
using UnityEngine;

public class PowerBarController : MonoBehaviour, IPowerBar {

    public tk2dClippedSprite powerBarFill;

    public void LowerBar(float amount)
    {
        powerBarFill.ClipRect = new Rect(0, 0, 1, powerBarFill.ClipRect.height - amount);
    }

    public void RaiseBar(float amount)
    {
        powerBarFill.ClipRect = new Rect(0, 0, 1, powerBarFill.ClipRect.height + amount);
    }
}
