/*
 * Gives each shared vertex group of pb one random colour from mColors, then writes the colours
 * back and refreshes the mesh.
 */
using UnityEngine;

public class HueCube : MonoBehaviour {

	public pb_Object pb;
	public Color[] mColors;

	// Use this for initialization
	void Start () {
		var count = pb.sharedIndices.Length;
		Color[] colorWheel = new Color[count];
		for(int i = 0; i < count; i++)
		{
			colorWheel[i] = HSVtoRGB( ((float) i / count) * 360f, 1f, 1f);
		}
		print("1");
		Color[] cols = pb.colors;

		// because we *know* this is a cube and has 8 unique vertices we can just do
		// colors[0] = colorWheel[0]; colors[1] = colorWheel[1] ...
		// but just in case you've loaded some arbitrary mesh...

		for(int i = 0; i < pb.sharedIndices.Length; i++)
		{
			foreach(int j in pb.sharedIndices[i].array)
				cols[j] = mColors[Random.Range(0,mColors.Length)];
		}

		
		print("2");
		pb.SetColors(cols);
		pb.Refresh();

		print("Finish");
		
	}

	/// <summary>
	/// <para>Convert an hsv color to rgb.</para>
	/// </summary>
	private static Color HSVtoRGB(float h, float s, float v)
	{
		// Zero saturation gives a grey with brightness v.
		if(s == 0)
		{
			return new Color(v, v, v, 1);
		}

        // h is in degrees. Dividing by 60 picks the sector i and the fraction f inside it. For
        // h=90 and s=v=1: i=1, f=0.5, p=0, q=0.5 and t=0.5, so case 1 gives r=0.5, g=1, b=0.
        h /= 60;
        int i = (int) Mathf.Floor(h);
        float f = h - i;
        float p = v * (1 - s);
        float q = v * (1 - s * f);
        float t = v * (1 - s * (1 - f));
		
		float r, g, b;

        // Each case arranges v, p, q and t for its sector; any i above 4 falls to default.
        switch(i)
        {
            case 0:
                r = v;
                g = t;
                b = p;
                break;

            case 1:
                r = q;
                g = v;
                b = p;
                break;

            case 2:
                r = p;
                g = v;
                b = t;
                break;

            case 3:
                r = p;
                g = q;
                b = v;
                break;

            case 4:
                r = t;
                g = p;
                b = v;
                break;

    		default: // case 5:
                r = v;
                g = p;
                b = q;
                break;
        }

		return new Color(r, g, b, 1);
	}
}
