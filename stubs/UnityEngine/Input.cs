// Stands in for the Unity engine: Input, KeyCode and Touch. Input is set from outside (the example's
// key script or a test) and takes effect at the start of the next EngineLoop.RunFrame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> holds = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pressQueue = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static Touch[] touchQueue = new Touch[0];
		static Touch[] _touches = new Touch[0];
		static Vector3 _mousePosition;

		// --- set from outside, for the next frame ---

		// Down in the next frame, held that frame, up the frame after.
		public static void Press(KeyCode key) { pressQueue.Add(key); }

		// Held from the next frame until released.
		public static void Hold(KeyCode key, bool held)
		{
			if (held) holds.Add(key);
			else holds.Remove(key);
		}

		// Stays at the value until set again.
		public static void SetAxis(string name, float value) { axes[name] = value; }

		// The touches of the next frame only; the mouse follows the first one.
		public static void SetTouches(params Touch[] touches) { touchQueue = touches ?? new Touch[0]; }

		internal static void BeginFrame()
		{
			heldBefore.Clear();
			heldBefore.UnionWith(held);
			held.Clear();
			held.UnionWith(holds);
			held.UnionWith(pressQueue);
			pressQueue.Clear();
			_touches = touchQueue;
			touchQueue = new Touch[0];
			if (_touches.Length > 0) _mousePosition = _touches[0].position;
		}

		internal static void Reset()
		{
			held.Clear();
			heldBefore.Clear();
			holds.Clear();
			pressQueue.Clear();
			axes.Clear();
			touchQueue = new Touch[0];
			_touches = new Touch[0];
			_mousePosition = Vector3.zero;
		}

		// --- what the game reads ---

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !heldBefore.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && heldBefore.Contains(key); }

		public static bool anyKey { get { return held.Count > 0 || _touches.Length > 0; } }

		/// <summary>
		/// Counts only keys that became held this frame, so a new touch or mouse press never makes
		/// it true. In Unity, a mouse button press does.
		/// </summary>
		public static bool anyKeyDown
		{
			get
			{
				foreach (KeyCode k in held) if (!heldBefore.Contains(k)) return true;
				return false;
			}
		}

		// No pad is attached: virtual buttons are never down.
		public static bool GetButton(string buttonName) { return false; }
		public static bool GetButtonDown(string buttonName) { return false; }
		public static bool GetButtonUp(string buttonName) { return false; }

		public static float GetAxis(string axisName)
		{
			float v;
			return axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		/// <summary>
		/// Both give the value last set by SetAxis, at once and unsmoothed. In Unity, GetAxis eases
		/// toward the raw value instead.
		/// </summary>
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

		public static int touchCount { get { return _touches.Length; } }
		public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }
		public static Touch GetTouch(int index) { return _touches[index]; }
		public static bool touchSupported { get { return true; } }
		public static bool multiTouchEnabled { get; set; } = true;

		/// <summary>
		/// Changes only in a frame that has touches, where it takes the first touch's position.
		/// Otherwise it keeps its last value and never follows a real mouse.
		/// </summary>
		public static Vector3 mousePosition { get { return _mousePosition; } }

		/// <summary>
		/// Only button 0 can be down, and only while the first touch is neither ended nor canceled.
		/// Buttons 1 and 2, which Unity reads from the mouse, are always false here.
		/// </summary>
		public static bool GetMouseButton(int button)
		{
			return button == 0 && _touches.Length > 0 && _touches[0].phase != TouchPhase.Ended && _touches[0].phase != TouchPhase.Canceled;
		}

		public static bool GetMouseButtonDown(int button) { return button == 0 && _touches.Length > 0 && _touches[0].phase == TouchPhase.Began; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && _touches.Length > 0 && _touches[0].phase == TouchPhase.Ended; }

		// The device lies still, face up.
		public static Vector3 acceleration { get { return new Vector3(0f, 0f, -1f); } }
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Clear = 12,
		Return = 13,
		Pause = 19,
		Escape = 27,
		Space = 32,
		Exclaim = 33,
		DoubleQuote = 34,
		Hash = 35,
		Dollar = 36,
		Percent = 37,
		Ampersand = 38,
		Quote = 39,
		LeftParen = 40,
		RightParen = 41,
		Asterisk = 42,
		Plus = 43,
		Comma = 44,
		Minus = 45,
		Period = 46,
		Slash = 47,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		Colon = 58,
		Semicolon = 59,
		Less = 60,
		Equals = 61,
		Greater = 62,
		Question = 63,
		At = 64,
		LeftBracket = 91,
		Backslash = 92,
		RightBracket = 93,
		Caret = 94,
		Underscore = 95,
		BackQuote = 96,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		LeftCurlyBracket = 123,
		Pipe = 124,
		RightCurlyBracket = 125,
		Tilde = 126,
		Delete = 127,
		Keypad0 = 256,
		Keypad1 = 257,
		Keypad2 = 258,
		Keypad3 = 259,
		Keypad4 = 260,
		Keypad5 = 261,
		Keypad6 = 262,
		Keypad7 = 263,
		Keypad8 = 264,
		Keypad9 = 265,
		KeypadPeriod = 266,
		KeypadDivide = 267,
		KeypadMultiply = 268,
		KeypadMinus = 269,
		KeypadPlus = 270,
		KeypadEnter = 271,
		KeypadEquals = 272,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Insert = 277,
		Home = 278,
		End = 279,
		PageUp = 280,
		PageDown = 281,
		F1 = 282,
		F2 = 283,
		F3 = 284,
		F4 = 285,
		F5 = 286,
		F6 = 287,
		F7 = 288,
		F8 = 289,
		F9 = 290,
		F10 = 291,
		F11 = 292,
		F12 = 293,
		F13 = 294,
		F14 = 295,
		F15 = 296,
		Numlock = 300,
		CapsLock = 301,
		ScrollLock = 302,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
		RightCommand = 309,
		RightApple = 309,
		LeftCommand = 310,
		LeftApple = 310,
		LeftWindows = 311,
		RightWindows = 312,
		AltGr = 313,
		Help = 315,
		Print = 316,
		SysReq = 317,
		Break = 318,
		Menu = 319,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325,
		Mouse3 = 326,
		Mouse4 = 327,
		Mouse5 = 328,
		Mouse6 = 329,
		JoystickButton0 = 330,
		JoystickButton1 = 331,
		JoystickButton2 = 332,
		JoystickButton3 = 333,
		JoystickButton4 = 334,
		JoystickButton5 = 335,
		JoystickButton6 = 336,
		JoystickButton7 = 337,
		JoystickButton8 = 338,
		JoystickButton9 = 339,
		JoystickButton10 = 340,
		JoystickButton11 = 341,
		JoystickButton12 = 342,
		JoystickButton13 = 343,
		JoystickButton14 = 344,
		JoystickButton15 = 345,
		JoystickButton16 = 346,
		JoystickButton17 = 347,
		JoystickButton18 = 348,
		JoystickButton19 = 349
	}
}
