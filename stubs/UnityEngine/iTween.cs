// Stands in for iTween (the outside tweening library): MoveTo, ScaleTo and ColorTo run a tween as
// a component on the target that eases the value each frame over "time" seconds; Stop ends them.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInExpo, easeOutExpo, easeInOutExpo, linear }

	enum Kind { Move, Scale, Color }

	Kind kind;
	Hashtable args;
	float duration;
	float delay;
	float elapsed;
	string ease;
	Vector3 from, to;
	Color colorFrom, colorTo;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Color); }

	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>())
		{
			t.enabled = false;
			Destroy(t);
		}
	}

	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		// A new tween of a kind replaces the one running, as iTween does.
		foreach (iTween old in target.GetComponents<iTween>())
		{
			if (old.kind == kind)
			{
				old.enabled = false;
				Destroy(old);
			}
		}
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = args;
		t.duration = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
		t.delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		t.ease = args.Contains("easetype") ? args["easetype"].ToString() : "easeOutExpo";
		t.Begin();
	}

	void Begin()
	{
		Transform tr = gameObject.transform;
		if (kind == Kind.Color)
		{
			colorFrom = colorTo = CurrentColor();
			if (args.Contains("color")) colorTo = (Color)args["color"];
			if (args.Contains("r")) colorTo.r = Convert.ToSingle(args["r"]);
			if (args.Contains("g")) colorTo.g = Convert.ToSingle(args["g"]);
			if (args.Contains("b")) colorTo.b = Convert.ToSingle(args["b"]);
			if (args.Contains("a")) colorTo.a = Convert.ToSingle(args["a"]);
			return;
		}
		from = to = kind == Kind.Move ? tr.position : tr.localScale;
		if (args.Contains(kind == Kind.Move ? "position" : "scale")) to = (Vector3)args[kind == Kind.Move ? "position" : "scale"];
		if (args.Contains("x")) to.x = Convert.ToSingle(args["x"]);
		if (args.Contains("y")) to.y = Convert.ToSingle(args["y"]);
		if (args.Contains("z")) to.z = Convert.ToSingle(args["z"]);
	}

	Color CurrentColor()
	{
		GUITexture g = GetComponent<GUITexture>();
		if (g != null) return g.color;
		Light l = GetComponent<Light>();
		if (l != null) return l.color;
		Renderer r = GetComponent<Renderer>();
		if (r != null) return r.material.color;
		return Color.white;
	}

	void SetColor(Color c)
	{
		GUITexture g = GetComponent<GUITexture>();
		if (g != null) g.color = c;
		Light l = GetComponent<Light>();
		if (l != null) l.color = c;
		Renderer r = GetComponent<Renderer>();
		if (r != null) r.material.color = c;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		float p = duration > 0f ? Mathf.Clamp01((elapsed - delay) / duration) : 1f;
		float e = Ease(ease, p);
		if (kind == Kind.Move) transform.position = Vector3.LerpUnclamped(from, to, e);
		else if (kind == Kind.Scale) transform.localScale = Vector3.LerpUnclamped(from, to, e);
		else SetColor(new Color(colorFrom.r + (colorTo.r - colorFrom.r) * e, colorFrom.g + (colorTo.g - colorFrom.g) * e, colorFrom.b + (colorTo.b - colorFrom.b) * e, colorFrom.a + (colorTo.a - colorFrom.a) * e));
		if (p >= 1f)
		{
			enabled = false;
			Destroy(this);
		}
	}

	// Robert Penner's equations on 0..1, as iTween uses them.
	static float Ease(string name, float t)
	{
		switch (name)
		{
		case "linear": return t;
		case "easeInQuad": return t * t;
		case "easeOutQuad": return -t * (t - 2f);
		case "easeInOutQuad": return t < 0.5f ? 2f * t * t : -2f * t * t + 4f * t - 1f;
		case "easeInCubic": return t * t * t;
		case "easeOutCubic": t -= 1f; return t * t * t + 1f;
		case "easeInOutCubic": return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
		case "easeInExpo": return t == 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
		case "easeInOutExpo":
			if (t == 0f || t == 1f) return t;
			return t < 0.5f ? 0.5f * Mathf.Pow(2f, 20f * t - 10f) : 1f - 0.5f * Mathf.Pow(2f, -20f * t + 10f);
		default: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		}
	}
}
