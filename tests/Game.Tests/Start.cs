using System;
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

	public static string NewDataFolder ()
	{
		string folder = System.IO.Path.Combine (System.IO.Path.GetTempPath (), "shooter-test-" + Guid.NewGuid ().ToString ("N"));
		Directory.CreateDirectory (folder);
		return folder;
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
