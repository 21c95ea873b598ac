// Stand-in for the community script HSBColor: a colour as hue, saturation and brightness (0..1), with
// a Lerp that turns the hue the short way round.
using UnityEngine;

public struct HSBColor
{
	public float h, s, b, a;

	public HSBColor(float h, float s, float b, float a)
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public static HSBColor Lerp(HSBColor from, HSBColor to, float t)
	{
		float dh = to.h - from.h;
		if (dh > 0.5f) dh -= 1f;
		if (dh < -0.5f) dh += 1f;
		float hue = from.h + dh * t;
		hue -= Mathf.FloorToInt(hue);
		return new HSBColor(hue, from.s + (to.s - from.s) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
	}

	public Color ToColor()
	{
		float sector = (h - Mathf.FloorToInt(h)) * 6f;
		int i = Mathf.FloorToInt(sector) % 6;
		float f = sector - Mathf.FloorToInt(sector);
		float p = b * (1 - s), q = b * (1 - s * f), u = b * (1 - s * (1 - f));
		switch (i)
		{
			case 0: return new Color(b, u, p, a);
			case 1: return new Color(q, b, p, a);
			case 2: return new Color(p, b, u, a);
			case 3: return new Color(p, q, b, a);
			case 4: return new Color(u, p, b, a);
			default: return new Color(b, p, q, a);
		}
	}
}
