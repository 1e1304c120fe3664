// The start's scenes: for each scene name that the game loads, the objects it holds, with the
// names, tags and children that the code looks up. Nothing is drawn.
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Layer indices for the two flat spaces built in Play. Each space's stayLayer is the one-bit
	/// mask of its own layer, so Sky gets 1 &lt;&lt; 20 = 1048576 and Ground gets 1 &lt;&lt; 21 =
	/// 2097152.
	/// </summary>
	public const int SkyLayer = 20;
	public const int GroundLayer = 21;

	/// <summary>
	/// Maps each level name to the method that builds it. "sp", "cp" and "load" share Intro, so all
	/// three give the same top-down camera and UI.
	/// </summary>
	public static void Register ()
	{
		EngineHost.RegisterScene ("sp", Intro);
		EngineHost.RegisterScene ("cp", Intro);
		EngineHost.RegisterScene ("load", Intro);
		EngineHost.RegisterScene ("choosePlane", ChoosePlane);
		EngineHost.RegisterScene ("play", Play);
	}

	private static GameObject Make (string name, GameObject parent)
	{
		GameObject go = new GameObject (name);
		if (parent) {
			go.transform.parent = parent.transform;
		}
		return go;
	}

	private static GameObject Make (string name, Vector3 position, Vector3 euler)
	{
		GameObject go = new GameObject (name);
		go.transform.position = position;
		go.transform.eulerAngles = euler;
		return go;
	}

	private static void AddUI ()
	{
		UI ui = Make ("UI", null).AddComponent<UI> ();
		// Every scene with UI gets four new blank skins, so the UI component always sees an array
		// of length four.
		ui.skin = new GUISkin[] { new GUISkin (), new GUISkin (), new GUISkin (), new GUISkin () };
	}

	private static GameObject AddCamera (string name, Vector3 position, Vector3 euler, bool main)
	{
		GameObject go = Make (name, position, euler);
		// The Camera is enabled only for the main one, and only that one is tagged here. The
		// object is returned so a caller can retag it, as Play does. Every camera, enabled or not,
		// carries a SecurityCamera.
		go.AddComponent<Camera> ().enabled = main;
		if (main) {
			go.tag = "MainCamera";
		}
		go.AddComponent<SecurityCamera> ();
		return go;
	}

	private static Curve AddCurve (GameObject go)
	{
		Curve curve = go.AddComponent<Curve> ();
		// Flat tangents at both ends make this 0-to-1 ramp ease in and out. Hermite gives 0.5 at
		// time 0.5, but only about 0.156 at time 0.25.
		curve.animationCurve = new AnimationCurve (new Keyframe (0, 0), new Keyframe (1, 1));
		return curve;
	}

	private static void AddWingPositioner ()
	{
		GameObject wings = Make ("WingPositioner", null);
		// Each wing type's point holds one child a wing plane, named by its prefab (Prefabs/WingPlane/<n>).
		for (int i = 0; i < 5; i++) {
			GameObject point = Make ("Wing_" + i, wings);
			// Each Wing_n point gets two children that both bear the index as their name. They sit
			// at local x -3 and x 3, with z -1, so they lie beside the point and slightly behind
			// it.
			Make (i + "", point).transform.localPosition = new Vector3 (-3, 0, -1);
			Make (i + "", point).transform.localPosition = new Vector3 (3, 0, -1);
		}
		// SkillTarget lies 10 ahead of the positioner on z.
		Make ("SkillTarget", wings).transform.localPosition = new Vector3 (0, 0, 10);
		wings.AddComponent<SceneObject> ();
		wings.AddComponent<MemberPositioner> ();
	}

	private static void Intro ()
	{
		AddCamera ("Main Camera", new Vector3 (0, 45, 0), new Vector3 (90, 0, 0), true);
		AddUI ();
	}

	private static void ChoosePlane ()
	{
		AddCamera ("Main Camera", new Vector3 (0, 45, 0), new Vector3 (90, 0, 0), true);
		// These three extra viewpoints start with their cameras disabled, so only the top-down
		// Main Camera renders at first.
		AddCamera ("ChoosePlane", new Vector3 (-50, 13, -45), Vector3.zero, false);
		AddCamera ("ChooseWing", new Vector3 (0, 25, -12), new Vector3 (60, 0, 0), false);
		AddCamera ("ChooseRank", new Vector3 (50, 13, -45), Vector3.zero, false);
		Make ("Data", null).AddComponent<Data> ();

		GameObject textures = Make ("GUI Textures", null);
		GameObject title = Make ("Title", textures);
		title.AddComponent<GUITexture> ();
		AddCurve (title);
		Make ("Air Plane", textures).AddComponent<GUITexture> ();

		GameObject objects = Make ("UI Objects", null);
		GameObject menuLine = Make ("MenuLine", objects);
		Make ("Line", menuLine).AddComponent<MeshRenderer> ();
		foreach (string name in new string[] { "ChooseMask", "ChooseWingMask", "ChooseWingBord", "ChooseRankMask" }) {
			Make (name, objects).active = false;
		}
		AddCurve (Make ("UpgradeCurve", objects));
		GameObject loading = Make ("Loading", objects);
		GameObject line = Make ("line", loading);
		for (int i = 0; i < 4; i++) {
			Make ("line" + i, line).AddComponent<MeshRenderer> ();
		}
		foreach (string name in new string[] { "guang", "plant", "BG", "tiao" }) {
			Make (name, loading);
		}
		Animation animation = loading.AddComponent<Animation> ();
		animation.AddClip (new AnimationClip { length = 2f }, "louding");
		loading.AddComponent<Loader> ();
		loading.AddComponent<AnimationListener> ();

		AddWingPositioner ();
		// The prefab is cloned at height 20 and renamed, because a clone's name would otherwise
		// end in "(Clone)".
		GameObject player = (GameObject)Object.Instantiate (Resources.Load ("Prefabs/Player/Player"), new Vector3 (0, 20, 0), Quaternion.identity);
		player.name = "Player";
		AddUI ();
	}

	private static void Play ()
	{
		// Two objects end up tagged MainCamera, but only "Main Camera" has its Camera enabled.
		// That makes it the one Unity's Camera.main returns at first.
		AddCamera ("Camera Move", new Vector3 (0, 45, 0), new Vector3 (90, 0, 0), false).tag = "MainCamera";
		AddCamera ("Camera 2", new Vector3 (15, 12, -45), new Vector3 (10, -30, 0), false);
		AddCamera ("Camera Player", new Vector3 (0, 18, -40), new Vector3 (20, 0, 0), false);
		AddCamera ("Main Camera", new Vector3 (0, 45, 0), new Vector3 (90, 0, 0), true);
		Make ("Data", null).AddComponent<Data> ();

		GameObject sky = Make ("Sky", new Vector3 (0, 20, 0), Vector3.zero);
		GameObject ground = Make ("Ground", Vector3.zero, Vector3.zero);
		sky.layer = SkyLayer;
		ground.layer = GroundLayer;
		foreach (GameObject space in new GameObject[] { sky, ground }) {
			// Each space is a thin box 20 wide and 40 deep, centred on its object, so the Sky box
			// spans heights 19.95 to 20.05.
			space.AddComponent<BoxCollider> ().size = new Vector3 (20, 0.1f, 40);
			FlatSpace flat = space.AddComponent<FlatSpace> ();
			flat.isGround = space == ground;
			flat.stayLayer = 1 << space.layer;
		}

		GameObject textures = Make ("GUI Textures", null);
		Make ("Waring", textures).AddComponent<GUITexture> ().gameObject.active = false;

		Make ("Boss Father", null).tag = "BossFather";
		Make ("Map", null).AddComponent<Map> ().width = 32;
		Make ("Item", null).AddComponent<Item> ();
		AddWingPositioner ();
		AddUI ();
		Make ("MainScript", new Vector3 (0, 45, 0), Vector3.zero).AddComponent<MainScript> ();
		Make ("Launcher", new Vector3 (0, 5, -50), Vector3.zero).AddComponent<Launcher> ();
	}
}
