using UnityEngine;

/// <summary>
/// Battle fog: linear fog from start to end distance in the field's colour (btl_fog_tbl).
/// </summary>
public class FogControl
{
	public static float FogEndDistance
	{
		get { return RenderSettings.fogEndDistance; }
		set { RenderSettings.fogEndDistance = value; }
	}

	public static void FogInit(float start, float end, float r, float g, float b)
	{
		RenderSettings.fogMode = FogMode.Linear;
		RenderSettings.fogStartDistance = start;
		RenderSettings.fogEndDistance = end;
		RenderSettings.fogColor = new Color(r, g, b, 1f);
		RenderSettings.fog = true;
	}

	public static void FogEnd()
	{
		RenderSettings.fog = false;
	}
}

/// <summary>
/// The field's screen fog (script FOG_ON / FOG_OFF), a camera effect: a colour and three wave
/// values.
/// </summary>
public class WaveFog : MonoBehaviour
{
	public Color color = Color.white;
	public float density = 0f;
	public float wave = 0f;
	public float speed = 0f;

	/// <summary>
	/// rgb is 0xRRGGBB.
	/// </summary>
	public void SetParamater(uint rgb, float s1, float s2, float s3)
	{
		color = new Color(((rgb >> 16) & 0xff) / 255f, ((rgb >> 8) & 0xff) / 255f, (rgb & 0xff) / 255f, 1f);
		density = s1;
		wave = s2;
		speed = s3;
	}
}
