// The start: a short console program that does the host's part and no more. It registers the
// scenes and prefabs that the game loads, loads "sp" and runs frames as a script says:
//   wait <s> | tap <x> <y> | drag <x1> <y1> <x2> <y2> <s> | hold <x1> <y1> <x2> <y2> <s> | release
//   | screen | pause | resume | quit
// Coordinates are in the 720x1280 design space with the origin at the top left. hold is a drag whose
// finger stays down until release; taps and drags meanwhile use a second finger.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	private static bool holding;

	public static int Main (string[] args)
	{
		if (args.Length != 1) {
			Console.Error.WriteLine ("usage: dotnet run --project example -- <script>");
			return 2;
		}
		return Run (File.ReadAllLines (args [0]), Console.Out);
	}

	public static int Run (string[] script, TextWriter output)
	{
		EngineHost.log = output;
		EngineHost.dataPath = FindDataPath ();
		Scenes.Register ();
		Prefabs.Register ();
		EngineHost.Start ("sp");
		holding = false;
		foreach (string line in script) {
			string[] w = line.Trim ().Split ((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w [0].StartsWith ("#")) {
				continue;
			}
			output.WriteLine ("> " + line.Trim ());
			switch (w [0]) {
			case "wait":
				EngineHost.Run (Number (w [1]));
				break;
			case "tap":
				Drag (holding ? 1 : 0, Number (w [1]), Number (w [2]), Number (w [1]), Number (w [2]), 0, true);
				break;
			case "drag":
				Drag (holding ? 1 : 0, Number (w [1]), Number (w [2]), Number (w [3]), Number (w [4]), Number (w [5]), true);
				break;
			case "hold":
				Drag (0, Number (w [1]), Number (w [2]), Number (w [3]), Number (w [4]), Number (w [5]), false);
				holding = true;
				break;
			case "release":
				Input.Release (0);
				EngineHost.Frame ();
				holding = false;
				break;
			case "screen":
				output.WriteLine ("state " + Scene.state + " (" + Application.loadedLevelName + ")");
				foreach (GUI.Drawn d in GUI.lastFrame) {
					output.WriteLine ("  " + d);
				}
				break;
			case "pause":
				GameObject.Find ("Android").SendMessage ("OnPause");
				EngineHost.Frame ();
				break;
			case "resume":
				GameObject.Find ("Android").SendMessage ("OnResume");
				EngineHost.Frame ();
				break;
			case "quit":
				return 0;
			default:
				output.WriteLine ("unknown command: " + w [0]);
				return 2;
			}
			if (EngineHost.HasQuit) {
				output.WriteLine ("application quit");
				return 0;
			}
		}
		return 0;
	}

	private static float Number (string s)
	{
		return float.Parse (s, CultureInfo.InvariantCulture);
	}

	// Design space (top-left origin) to the screen (bottom-left origin).
	private static Vector2 ToScreen (float x, float y)
	{
		return new Vector2 (x * Screen.width / 720f, (1280f - y) * Screen.height / 1280f);
	}

	private static void Drag (int finger, float x1, float y1, float x2, float y2, float seconds, bool lift)
	{
		Input.Press (finger, ToScreen (x1, y1));
		EngineHost.Frame ();
		int steps = Mathf.Max (1, Mathf.RoundToInt (seconds / EngineHost.FrameTime));
		for (int i = 1; i <= steps && seconds > 0; i++) {
			Input.Press (finger, ToScreen (x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps));
			EngineHost.Frame ();
		}
		if (lift) {
			Input.Release (finger);
			EngineHost.Frame ();
		}
	}

	// The folder that holds assets/ stands for the APK.
	private static string FindDataPath ()
	{
		foreach (string start in new string[] { Directory.GetCurrentDirectory (), AppContext.BaseDirectory }) {
			for (DirectoryInfo d = new DirectoryInfo (start); d != null; d = d.Parent) {
				if (File.Exists (System.IO.Path.Combine (d.FullName, "assets", "db.pak"))) {
					return d.FullName;
				}
			}
		}
		return Directory.GetCurrentDirectory ();
	}
}
