using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The drop-down list on screen, when one is open (Object), and its labels' font.
/// </summary>
public class DropDown
{
	public static GameObject Object = null;

	public static void FontReset(Font font)
	{
		if (Object == null)
		{
			return;
		}
		foreach (Text text in Object.GetComponentsInChildren<Text>(true))
		{
			text.font = font;
		}
	}
}

/// <summary>
/// Font kinds of setFont. The game reads one font (font/PixelMplusRegular_0), kind 0.
/// </summary>
public class MessageFontType
{
	public const int MSG_FONT_TYPE_MGOTHIC03 = 0;
}

/// <summary>
/// Tilt input work: the angles read now, at calibration (base), the neutral and the moving
/// ones, the key it gives, the dead zones and the push strength.
/// </summary>
public class KATAMUKI_KEY
{
	public short now_degx;
	public short now_degy;
	public short now_degz;
	public short base_degx;
	public short base_degy;
	public short base_degz;
	public short mv_degx;
	public short mv_degy;
	public short mv_degz;
	public short nor_degx;
	public short nor_degy;
	public short nor_degz;
	public long _katamuki_key;
	public int _key_asobix;
	public int _key_asobiy;
	public Vector3 _katamuki_key_pos;
	public Vector3 _katamuki_key_pos_old;
	public Vector3 _katamuki_key_move_spd;
	public short _katamuki_power_right_left;
	public short _katamuki_power_up_down;
}
