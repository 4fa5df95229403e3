// Stands in for Unity's standard image effects (namespace UnityStandardAssets.ImageEffects): camera
// components that hold their settings. Nothing is rendered.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	/// <summary>
	/// Keeps only the shader field. The standard-assets class also builds a material from that
	/// shader, which this stub never does.
	/// </summary>
	public class ImageEffectBase : MonoBehaviour
	{
		public Shader shader;
	}

	public class PostEffectsBase : MonoBehaviour { }

	public class Twirl : ImageEffectBase
	{
		public Vector2 radius = new Vector2(0.3f, 0.3f);
		public float angle = 50f;
		public Vector2 center = new Vector2(0.5f, 0.5f);
	}

	public class Vortex : ImageEffectBase
	{
		public Vector2 radius = new Vector2(0.4f, 0.4f);
		public float angle = 50f;
		public Vector2 center = new Vector2(0.5f, 0.5f);
	}

	public class SepiaTone : ImageEffectBase { }

	public class VignetteAndChromaticAberration : PostEffectsBase
	{
		public enum AberrationMode { Simple = 0, Advanced = 1 }

		public AberrationMode mode = AberrationMode.Simple;
		public float intensity = 0.036f;
		public float chromaticAberration = 0.2f;
		public float axialAberration = 0.5f;
		public float blur = 0f;
		public float blurSpread = 0.75f;
		public float luminanceDependency = 0.25f;
		public float blurDistance = 2.5f;
	}

	public class Bloom : PostEffectsBase
	{
		public enum TweakMode { Basic = 0, Complex = 1 }
		public enum HDRBloomMode { Auto = 0, On = 1, Off = 2 }
		public enum BloomScreenBlendMode { Screen = 0, Add = 1 }
		public enum BloomQuality { Cheap = 0, High = 1 }

		public TweakMode tweakMode = TweakMode.Basic;
		public BloomScreenBlendMode screenBlendMode = BloomScreenBlendMode.Add;
		public HDRBloomMode hdr = HDRBloomMode.Auto;
		public BloomQuality quality = BloomQuality.High;
		public float sepBlurSpread = 2.5f;
		public float bloomIntensity = 0.5f;
		public float bloomThreshold = 0.5f;
		public Color bloomThresholdColor = Color.white;
		public int bloomBlurIterations = 2;
		public float lensflareIntensity = 0f;
		public float lensflareThreshold = 0.3f;
	}
}
