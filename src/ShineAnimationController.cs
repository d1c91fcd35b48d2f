/*
 * Each frame sets the material's "_ScrollX" to 1 minus scaled time modulo animationTime, so the
 * defaults sweep it from 1 to -5 every six seconds.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class ShineAnimationController : MonoBehaviour
{
    const string _FadeOut = "_ScrollX";
    Renderer m_Renderer;
    public float speedMult = 1F;
    public float animationTime = 6F;

    void Awake()
    {
        m_Renderer = GetComponent<Renderer>();
    }
    void Update()
    {
        m_Renderer.material.SetFloat(_FadeOut, -(Time.time * speedMult % animationTime - 1));
    }
}
