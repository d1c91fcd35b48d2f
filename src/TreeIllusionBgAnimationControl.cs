/*
 * Scrolls this object's material vertically each frame by writing a looping, time-driven value
 * into the shader's _ScrollY property.
 */
using UnityEngine;

/// <summary>
/// Script for bg animation for locations.
/// </summary>
public class TreeIllusionBgAnimationControl : MonoBehaviour
{
    #region ShaderConsts

    private const string _ScrollX = "_ScrollX";
    private const string _ScrollY = "_ScrollY";
    private const string _ScrollZoom = "_ScrollZoom";

    #endregion

    Renderer m_Renderer;
    public float speedMult = 1.0f;
    public float animationTime = 6.0f;

    private void Start()
    {
        m_Renderer = GetComponent<Renderer>();
    }

    private void Update()
    {
        // C# remainder keeps the dividend's sign, so the value stays in (-2, 4] and wraps every
        // animationTime seconds; e.g. time 7, speedMult 1, animationTime 6: -7 % 6 = -1, plus 4
        // gives 3.
        m_Renderer.material.SetFloat(_ScrollY, -(Time.time * speedMult) % animationTime + 4.0f);
    }
}
