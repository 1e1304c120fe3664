using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

/// <summary>
/// Runs the start (example/) with a script, as the README's start command does, in a load context
/// of its own so that the game's statics are new each run, with a data folder of its own (the
/// same folder again stands for a restart). What it printed is kept; the game's statics can be
/// read afterwards.
/// </summary>
public sealed class Start : AssemblyLoadContext
{
	public readonly string log;

	private Start () : base (true)
	{
	}

	protected override Assembly Load (AssemblyName name)
	{
		if (name.Name == "Game" || name.Name == "UnityEngine" || name.Name == "Example") {
			return LoadFromAssemblyPath (System.IO.Path.Combine (AppContext.BaseDirectory, name.Name + ".dll"));
		}
		return null;
	}

	private Start (string dataFolder, bool paid, string[] script) : this ()
	{
		Assembly engine = LoadFromAssemblyName (new AssemblyName ("UnityEngine"));
		engine.GetType ("UnityEngine.EngineHost").GetField ("persistentDataPath").SetValue (null, dataFolder);
		engine.GetType ("UnityEngine.AndroidJavaObject").GetMethod ("AnswerPaidInTests").Invoke (null, new object[] { paid });
		StringWriter output = new StringWriter ();
		LoadFromAssemblyName (new AssemblyName ("Example")).GetType ("Program").GetMethod ("Run").Invoke (null, new object[] { script, output });
		log = output.ToString ();
	}

	public static Start Run (string dataFolder, params string[] script)
	{
		return new Start (dataFolder, false, script);
	}

	public static Start RunPaid (string dataFolder, params string[] script)
	{
		return new Start (dataFolder, true, script);
	}

	/// <summary>
	/// A new data folder, holding these lines of saved preferences (PlayerPrefs.txt) if any.
	/// </summary>
	public static string NewDataFolder (params string[] prefs)
	{
		string folder = System.IO.Path.Combine (System.IO.Path.GetTempPath (), "shooter-test-" + Guid.NewGuid ().ToString ("N"));
		Directory.CreateDirectory (folder);
		if (prefs.Length > 0) {
			File.WriteAllLines (System.IO.Path.Combine (folder, "PlayerPrefs.txt"), prefs);
		}
		return folder;
	}

	/// <summary>
	/// The lines of a script made of parts: lines, or lists of lines.
	/// </summary>
	public static string[] Script (params object[] parts)
	{
		List<string> lines = new List<string> ();
		foreach (object part in parts) {
			if (part is string) {
				lines.Add ((string)part);
			} else {
				lines.AddRange ((IEnumerable<string>)part);
			}
		}
		return lines.ToArray ();
	}

	public static string[] Repeat (int times, params string[] lines)
	{
		List<string> all = new List<string> ();
		for (int i = 0; i < times; i++) {
			all.AddRange (lines);
		}
		return all.ToArray ();
	}

	/// <summary>
	/// What each `screen` of a run printed, in order.
	/// </summary>
	public static string[] Screens (Start run)
	{
		string[] parts = run.log.Split ("> screen\n");
		string[] screens = new string[parts.Length - 1];
		for (int i = 1; i < parts.Length; i++) {
			int end = parts [i].IndexOf ("\n> ");
			screens [i - 1] = end < 0 ? parts [i] : parts [i].Substring (0, end);
		}
		return screens;
	}

	/// <summary>
	/// A static field or property of the game (or the engine stand-in) after the run.
	/// </summary>
	public object Static (string type, string member)
	{
		foreach (Assembly a in Assemblies) {
			Type t = a.GetType (type);
			if (t == null) {
				continue;
			}
			FieldInfo f = t.GetField (member, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			return f != null ? f.GetValue (null) : t.GetProperty (member, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue (null);
		}
		throw new ArgumentException (type);
	}

	/// <summary>
	/// What the saved preferences file holds after the run, a line each ("" when nothing was saved).
	/// </summary>
	public static string Prefs (string dataFolder)
	{
		string file = System.IO.Path.Combine (dataFolder, "PlayerPrefs.txt");
		return File.Exists (file) ? File.ReadAllText (file) : "";
	}
}
