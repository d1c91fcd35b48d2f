/*
 * Scrolls a shine across a sprite by writing an offset to the _ScrollX shader property, the
 * _ScrollY property, or both, on its renderer's material. The offset is set once in Start and then
 * every frame while Loop is on.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class SpriteShineAnimator : MonoBehaviour
{
    public enum Scroll
    {
        SCROLL_X,
        SCROLL_Y,
        SCROLL_BOTH
    }

    private Material m_Material;
    public float m_ScrollSpeed = 1;
    public float m_ScrollRange = 4;

    public Scroll type;
    public bool Loop;

    private readonly string ScrollX = "_ScrollX";
    private readonly string ScrollY = "_ScrollY";

    void Start()
    {
        // Reading material gives this renderer its own material instance, so other objects sharing
        // the material are unaffected.
        m_Material = GetComponent<MeshRenderer>().material;
        animate();
    }

    void Update()
    {
        if (Loop)
            animate();
    }

    private void animate()
    {
        // By operator precedence this is ((time × speed) mod range) − 1. With the defaults the
        // offset sweeps from −1 toward 3 and then jumps back; at 5.5 s it is 1.5 − 1 = 0.5.
        float delta = Time.time * m_ScrollSpeed % m_ScrollRange - 1;

        switch (type)
        {
            case Scroll.SCROLL_X:
                m_Material.SetFloat(ScrollX, delta);
                break;
            case Scroll.SCROLL_Y:
                m_Material.SetFloat(ScrollY, delta);
                break;
            case Scroll.SCROLL_BOTH:
                m_Material.SetFloat(ScrollX, delta);
                m_Material.SetFloat(ScrollY, delta);
                break;
        }
    }
}
