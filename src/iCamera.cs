using UnityEngine;

/// <summary>
/// The battle camera: SetMove starts its motion at the start of a battle, EndMove stops it when
/// the battle ends or is left, and GetFieldOfView reads the view angle the frame is drawn with.
/// </summary>
public class iCamera
{
	public static bool move_flg = false;

	public static void SetMove()
	{
		move_flg = true;
	}

	public static void EndMove()
	{
		move_flg = false;
	}

	public static float GetFieldOfView()
	{
		Camera cam = Camera.main;
		if (cam == null)
		{
			return 60f;
		}
		return cam.fieldOfView;
	}
}
