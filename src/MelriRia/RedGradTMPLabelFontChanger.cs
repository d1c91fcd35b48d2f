/*
 * Tints a TextMeshPro label one solid colour for a disabled bet and reverts it afterwards. Awake
 * stores the label's starting gradient. RevertColorToEnabledBet restores that gradient together
 * with a white outline. ChangeColorToDisabledBet sets all four gradient corners and the outline to
 * color.
 */
using UnityEngine;
using TMPro;

namespace MelriRia
{
    public class RedGradTMPLabelFontChanger : MonoBehaviour, ILabelFontChanger
    {

        VertexGradient originalGrad;

        public Color color = Color.red;
        Color originalOutlineColor = Color.white;
        void Awake()
        {
            originalGrad = GetComponent<TextMeshPro>().colorGradient;
        }
        public void ChangeColorToDisabledBet()
        {
            VertexGradient grad = new VertexGradient();
            grad.topLeft = color;
            grad.topRight = color;
            grad.bottomLeft = color;
            grad.bottomRight = color;
            GetComponent<TextMeshPro>().colorGradient =grad;
            GetComponent<TextMeshPro>().outlineColor = color;
        }
        public void RevertColorToEnabledBet()
        {
            GetComponent<TextMeshPro>().colorGradient = originalGrad;
            GetComponent<TextMeshPro>().outlineColor = originalOutlineColor;
        }

    }

}
