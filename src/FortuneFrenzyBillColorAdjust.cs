/*
 * Each frame, sets the sibling tk2dSprite's color to a gray equal to the object's x scale, so
 * scale 0.5 gives mid-gray.
 */
using UnityEngine;

public class FortuneFrenzyBillColorAdjust : MonoBehaviour
{
    private tk2dSprite m_Sprite;
    private void Awake()
    {
        m_Sprite = GetComponent<tk2dSprite>();
    }

    private void Update()
    {
        m_Sprite.color = new Color(transform.localScale.x, transform.localScale.x, transform.localScale.x);
    }
}
