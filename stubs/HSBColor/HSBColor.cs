// Stand-in of the HSBColor helper: a colour as hue, saturation, brightness and alpha (all 0..1), converted to and from Color.
using UnityEngine;

public struct HSBColor
{
    public float h;
    public float s;
    public float b;
    public float a;

    public HSBColor(Color color)
    {
        float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
        float min = Mathf.Min(color.r, Mathf.Min(color.g, color.b));
        float delta = max - min;
        float hue = 0f;
        if (delta > 0f)
        {
            if (max == color.r) hue = (color.g - color.b) / delta;
            else if (max == color.g) hue = (color.b - color.r) / delta + 2f;
            else hue = (color.r - color.g) / delta + 4f;
            hue /= 6f;
            if (hue < 0f) hue += 1f;
        }
        h = hue;
        s = max > 0f ? delta / max : 0f;
        b = max;
        a = color.a;
    }

    public Color ToColor()
    {
        float hue = (h - Mathf.Floor(h)) * 6f;
        int sector = (int)hue % 6;
        float f = hue - Mathf.Floor(hue);
        float p = b * (1f - s);
        float q = b * (1f - s * f);
        float t = b * (1f - s * (1f - f));
        switch (sector)
        {
            case 0: return new Color(b, t, p, a);
            case 1: return new Color(q, b, p, a);
            case 2: return new Color(p, b, t, a);
            case 3: return new Color(p, q, b, a);
            case 4: return new Color(t, p, b, a);
            default: return new Color(b, p, q, a);
        }
    }
}
