// Stand-in for the community HSBColor script (a hue, saturation and brightness colour for Unity):
// the conversion to RGB that ShaderModular calls.
using UnityEngine;

public struct HSBColor
{
    public float h, s, b, a;

    public HSBColor(float h, float s, float b)
    {
        this.h = h;
        this.s = s;
        this.b = b;
        a = 1;
    }

    public Color ToColor() { return ToColor(this); }

    /// <summary>h, s and b run 0 to 1; hue 0 and 1 are both red.</summary>
    public static Color ToColor(HSBColor hsb)
    {
        float h = (hsb.h - (float)System.Math.Floor(hsb.h)) * 6;
        int sector = (int)h % 6;
        float f = h - (float)System.Math.Floor(h);
        float v = hsb.b;
        float p = v * (1 - hsb.s);
        float q = v * (1 - hsb.s * f);
        float t = v * (1 - hsb.s * (1 - f));
        switch (sector)
        {
            case 0: return new Color(v, t, p, hsb.a);
            case 1: return new Color(q, v, p, hsb.a);
            case 2: return new Color(p, v, t, hsb.a);
            case 3: return new Color(p, q, v, hsb.a);
            case 4: return new Color(t, p, v, hsb.a);
            default: return new Color(v, p, q, hsb.a);
        }
    }
}
