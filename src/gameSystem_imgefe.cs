/*
 * Lets a script switch on a standard camera image effect for a number of frames: Init enables the
 * component, Update counts frames and reports when time is up, and End disables it.
 */
using UnityEngine;

public partial class gameSystem
{
	/// <summary>
	/// スクリプトの画面効果: カメラの効果を prm[0] フレームの間 (0 はリセットまで) 有効にする
	/// </summary>
	public class CameraEffect<T> : ImageEffect where T : Behaviour
	{
		public T effect;
		private int frame;
		private int time;

		public override void Init(int[] prm)
		{
			time = prm[0];
			frame = 0;
			effect.enabled = true;
		}

		public override bool Update()
		{
			frame++;
			// With time 3, the third Update call returns true.
			return time > 0 && frame >= time;
		}

		public override void End()
		{
			effect.enabled = false;
		}
	}

	public class Twirl : CameraEffect<UnityStandardAssets.ImageEffects.Twirl>
	{
	}

	public class Vortex : CameraEffect<UnityStandardAssets.ImageEffects.Vortex>
	{
	}

	public class Vignette : CameraEffect<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>
	{
	}

	public class SepiaTone : CameraEffect<UnityStandardAssets.ImageEffects.SepiaTone>
	{
	}

	public class Bloom : CameraEffect<UnityStandardAssets.ImageEffects.Bloom>
	{
	}
}
