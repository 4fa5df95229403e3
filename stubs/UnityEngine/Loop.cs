// Stands in for the Unity engine: the player loop (Awake, Start, Update, Invoke, coroutines,
// LateUpdate, end of frame), Time, the yield instructions, and the per-frame record of draws that
// replaces rendering. The example and the tests drive the game through EngineLoop.RunFrame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal enum Phase { Start, Update, EndOfFrame }

		static readonly List<GameObject> scene = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, float>> laterDestroys = new List<KeyValuePair<Object, float>>();
		static readonly List<InvokeCall> invokes = new List<InvokeCall>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static int _frame;
		static bool _quit;
		static bool inFrame;
		static readonly HashSet<string> reported = new HashSet<string>();

		// Exceptions thrown by the game's scripts; as in Unity the loop logs them and goes on.
		public static readonly List<Exception> exceptions = new List<Exception>();

		class InvokeCall
		{
			public MonoBehaviour target;
			public string method;
			public float at;
			public float repeat;
		}

		// The number of frames run since the start or the last Reset.
		public static int frame { get { return _frame; } }

		// True once the game has called Application.Quit: the player has ended.
		public static bool quit { get { return _quit; } }

		internal static void Quit() { _quit = true; }

		/// <summary>
		/// Runs one whole frame with no FixedUpdate or OnGUI pass, so those methods on a script are
		/// never called, unlike in Unity's player loop.
		/// </summary>
		public static void RunFrame()
		{
			if (_quit) return;
			_frame++;
			Time.Advance(_frame);
			Input.BeginFrame();
			DrawRecord.items.Clear();

			inFrame = true;
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.started && Runs(mb))
				{
					mb.started = true;
					Call(mb, "Start");
				}
			}
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.started && Runs(mb)) Call(mb, "Update");
			}
			RunInvokes();
			StepCoroutines(Phase.Update);
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.started && Runs(mb)) Call(mb, "LateUpdate");
			}
			StepCoroutines(Phase.EndOfFrame);
			inFrame = false;

			// Destroy takes effect at the end of the frame, as in Unity.
			for (int i = 0; i < laterDestroys.Count; i++)
			{
				if (laterDestroys[i].Value <= Time.time)
				{
					Object o = laterDestroys[i].Key;
					laterDestroys.RemoveAt(i--);
					Object.DestroyImmediate(o);
				}
			}
		}

		public static void Reset()
		{
			foreach (GameObject go in scene.ToArray()) Object.DestroyImmediate(go);
			scene.Clear();
			behaviours.Clear();
			laterDestroys.Clear();
			invokes.Clear();
			exceptions.Clear();
			reported.Clear();
			inFrame = false;
			_quit = false;
			_frame = 0;
			Resources.Reset();
			Time.Reset();
			Input.Reset();
			DrawRecord.items.Clear();
			Random.Reset();
			Application.openedUrls.Clear();
			PlayerPrefs.Reset();
			QualitySettings.Reset();
		}

		static bool Runs(MonoBehaviour mb)
		{
			return Object.IsAlive(mb) && mb.enabled && mb.gameObject.activeInHierarchy;
		}

		internal static void Register(GameObject go) { scene.Add(go); }
		internal static void Unregister(GameObject go) { scene.Remove(go); }
		internal static GameObject[] SceneObjects() { return scene.ToArray(); }

		internal static void Forget(MonoBehaviour mb)
		{
			behaviours.Remove(mb);
			invokes.RemoveAll(c => c.target == mb);
			foreach (Coroutine co in mb.coroutines) co.done = true;
			mb.coroutines.Clear();
		}

		internal static bool InFrame { get { return inFrame; } }

		internal static void DestroyLater(Object o, float at)
		{
			laterDestroys.Add(new KeyValuePair<Object, float>(o, at));
		}

		// Awake the first time the component is live on an active object, OnEnable each time it
		// becomes live.
		internal static void Wake(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || !Object.IsAlive(mb)) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				behaviours.Add(mb);
				Call(mb, "Awake");
			}
			if (Runs(mb)) Call(mb, "OnEnable");
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "::" + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// A method without parameters first, else one that takes a single value.
					if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
					int n = mi.GetParameters().Length;
					if (n == 0) { m = mi; break; }
					if (n == 1 && m == null) m = mi;
				}
				if (m != null) break;
			}
			methods[key] = m;
			return m;
		}

		static void Call(MonoBehaviour mb, string name)
		{
			CallMessage(mb, name, null);
		}

		internal static void CallMessage(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null) return;
			try
			{
				object r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { value });
				if (r is IEnumerator) mb.StartCoroutine((IEnumerator)r);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException ?? e);
			}
		}

		internal static void Report(Exception e)
		{
			exceptions.Add(e);
			// Each distinct exception is printed once; a script that throws every frame would
			// otherwise flood the log.
			if (reported.Add(e.ToString())) Debug.LogException(e);
		}

		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
		{
			invokes.Add(new InvokeCall { target = mb, method = method, at = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string method)
		{
			invokes.RemoveAll(c => c.target == mb && (method == null || c.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour mb, string method)
		{
			return invokes.Exists(c => c.target == mb && c.method == method);
		}

		static void RunInvokes()
		{
			foreach (InvokeCall c in invokes.ToArray())
			{
				if (c.at > Time.time || !invokes.Contains(c)) continue;
				if (c.repeat > 0f) c.at += c.repeat;
				else invokes.Remove(c);
				if (Runs(c.target)) Call(c.target, c.method);
			}
		}

		static void StepCoroutines(Phase phase)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!Object.IsAlive(mb)) continue;
				foreach (Coroutine co in mb.coroutines.ToArray())
				{
					if (co.done) continue;
					if (!mb.gameObject.activeInHierarchy)
					{
						mb.StopCoroutine(co);
						continue;
					}
					if (co.Ready(phase)) co.Step(phase);
				}
				mb.coroutines.RemoveAll(c => c.done);
			}
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		enum Wait { None, Frame, Seconds, EndOfFrame, Child }

		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		readonly IEnumerator root;
		internal string methodName;
		internal bool done;
		Wait wait;
		int waitFrame;
		float resumeAt;
		Coroutine child;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			root = routine;
			if (routine != null) stack.Push(routine);
			else done = true;
		}

		internal IEnumerator Root { get { return root; } }

		internal bool Ready(EngineLoop.Phase phase)
		{
			switch (wait)
			{
			case Wait.Frame: return phase == EngineLoop.Phase.Update && Time.frameCount > waitFrame;
			case Wait.Seconds: return phase == EngineLoop.Phase.Update && Time.time >= resumeAt;
			case Wait.EndOfFrame: return phase == EngineLoop.Phase.EndOfFrame;
			case Wait.Child: return child.done;
			default: return true;
			}
		}

		internal void Step(EngineLoop.Phase phase)
		{
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					done = true;
					EngineLoop.Report(e);
					return;
				}
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				object y = top.Current;
				if (y is WaitForSeconds)
				{
					wait = Wait.Seconds;
					resumeAt = Time.time + ((WaitForSeconds)y).seconds;
					return;
				}
				if (y is WaitForEndOfFrame)
				{
					wait = Wait.EndOfFrame;
					return;
				}
				if (y is IEnumerator)
				{
					stack.Push((IEnumerator)y);
					continue;
				}
				if (y is Coroutine)
				{
					child = (Coroutine)y;
					if (child.done) continue;
					wait = Wait.Child;
					return;
				}
				// null, WaitForFixedUpdate and anything else: the next frame.
				wait = Wait.Frame;
				waitFrame = Time.frameCount;
				return;
			}
		}
	}

	public static class Time
	{
		/// <summary>
		/// Each frame moves the clock by exactly 1/60 s, scaled by timeScale, whatever real time
		/// has passed. Unity measures the real frame time instead, so here 60 frames always make
		/// one second of time.
		/// </summary>
		const float frameTime = 1f / 60f;
		static float _time, _unscaledTime, _deltaTime, _unscaledDeltaTime;
		static int _frameCount;
		static float _timeScale = 1f;

		public static float time { get { return _time; } }
		public static float deltaTime { get { return _deltaTime; } }
		/// <summary>
		/// Returns the plain deltaTime with no smoothing, unlike Unity.
		/// </summary>
		public static float smoothDeltaTime { get { return _deltaTime; } }
		public static float unscaledTime { get { return _unscaledTime; } }
		public static float unscaledDeltaTime { get { return _unscaledDeltaTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		/// <summary>
		/// Follows time frame by frame rather than stepping in fixedDeltaTime as Unity does.
		/// Nothing in this loop reads fixedDeltaTime.
		/// </summary>
		public static float fixedTime { get { return _time; } }
		/// <summary>
		/// Counts from the last EngineLoop.Reset, the same clock as time, not from a scene load as
		/// in Unity.
		/// </summary>
		public static float timeSinceLevelLoad { get { return _time; } }
		// The frames' own clock, so that runs repeat.
		public static float realtimeSinceStartup { get { return _unscaledTime; } }
		public static int frameCount { get { return _frameCount; } }
		public static float timeScale { get { return _timeScale; } set { _timeScale = value; } }

		internal static void Advance(int frame)
		{
			_frameCount = frame;
			_unscaledDeltaTime = frameTime;
			_deltaTime = frameTime * _timeScale;
			_unscaledTime += _unscaledDeltaTime;
			_time += _deltaTime;
		}

		internal static void Reset()
		{
			_time = _unscaledTime = _deltaTime = _unscaledDeltaTime = 0f;
			_frameCount = 0;
			_timeScale = 1f;
		}
	}

	// What a frame drew, in order: the game's lowest draw primitives hand each draw here.
	public static class DrawRecord
	{
		public class Item
		{
			public string kind;
			public string text;
			public string texture;
			public float x, y, w, h;
			public Color color;

			public override string ToString()
			{
				return kind + " " + (text ?? texture ?? "") + " (" + x + ", " + y + ", " + w + ", " + h + ") " + color;
			}
		}

		public static readonly List<Item> items = new List<Item>();

		public static void Text(string text, float x, float y, Color color)
		{
			items.Add(new Item { kind = "text", text = text, x = x, y = y, color = color });
		}

		public static void Image(string texture, float x, float y, float w, float h, Color color)
		{
			items.Add(new Item { kind = "image", texture = texture, x = x, y = y, w = w, h = h, color = color });
		}

		public static void Shape(string kind, float x, float y, float w, float h, Color color)
		{
			items.Add(new Item { kind = kind, x = x, y = y, w = w, h = h, color = color });
		}

		public static List<string> Texts()
		{
			List<string> list = new List<string>();
			foreach (Item i in items) if (i.kind == "text") list.Add(i.text);
			return list;
		}
	}
}
