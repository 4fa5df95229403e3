// The engine's part, and no more: creates the game's object through the engine stand-in's frame
// loop, presses the keys of a key script and prints what each frame shows when it changes.
// Usage: dotnet run --project example -- [key script] [extra frames]
// A key script has one press a line: the frame number and a KeyCode name ("30 DownArrow").
// Lines starting with # are comments. "<frame> Tap <x> <y>" touches the screen at x, y (960 x 640,
// from the top left as the game draws) on that frame and lifts on the next.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		var presses = new List<KeyValuePair<int, KeyCode>>();
		var taps = new Dictionary<int, Vector2>();
		int last = 0;
		if (args.Length > 0)
		{
			foreach (string raw in File.ReadAllLines(args[0]))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
				{
					continue;
				}
				string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				int frame = int.Parse(parts[0]);
				last = Math.Max(last, frame);
				if (parts[1] == "Tap")
				{
					taps[frame] = new Vector2(float.Parse(parts[2]), Screen.height - float.Parse(parts[3]));
					continue;
				}
				presses.Add(new KeyValuePair<int, KeyCode>(frame, (KeyCode)Enum.Parse(typeof(KeyCode), parts[1])));
			}
		}
		int extra = args.Length > 1 ? int.Parse(args[1]) : 120;

		GameObject obj = new GameObject("gameSystem");
		gameSystem game = obj.AddComponent<gameSystem>();
		int oldPha = -1;
		string oldTexts = null;
		for (int frame = 1; frame <= last + extra; frame++)
		{
			foreach (var press in presses)
			{
				if (press.Key == frame)
				{
					Input.Press(press.Value);
				}
			}
			if (taps.ContainsKey(frame))
			{
				Input.SetTouches(new Touch { position = taps[frame], phase = TouchPhase.Began });
			}
			else if (taps.ContainsKey(frame - 1))
			{
				Input.SetTouches(new Touch { position = taps[frame - 1], phase = TouchPhase.Ended });
			}
			EngineLoop.RunFrame();
			if (EngineLoop.quit)
			{
				Console.WriteLine("frame " + frame + " quit");
				break;
			}
			int pha = game.gameLibWork.gamPha;
			string texts = string.Join(" | ", DrawRecord.Texts());
			if (pha != oldPha || texts != oldTexts)
			{
				Console.WriteLine("frame " + frame + " gamPha " + pha + ": " + texts);
				oldPha = pha;
				oldTexts = texts;
			}
		}
		return 0;
	}
}
