// Small working replacement for the iTween plug-in (outside code, not here): only the calls the
// game makes. A tween is a component that moves or turns its object over time, along a position
// or a path, at a time or a speed, after a delay, eased as named, then sends "oncomplete" by
// SendMessage. Destroying the component cancels the tween.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInCubic
	}

	private bool rotating;
	private Vector3[] points;
	private Vector3 fromAngles;
	private Vector3 toAngles;
	private float time = 1f;
	private float speed;
	private float delay;
	private float elapsed;
	private EaseType easeType = EaseType.easeOutQuad;
	private string onComplete;
	private bool orientToPath;
	private bool begun;

	public static Hashtable Hash (params object[] args)
	{
		Hashtable table = new Hashtable ();
		for (int i = 0; i + 1 < args.Length; i += 2) {
			table [args [i]] = args [i + 1];
		}
		return table;
	}

	public static void MoveTo (GameObject target, Vector3 position, float time)
	{
		MoveTo (target, Hash ("position", position, "time", time));
	}

	public static void MoveTo (GameObject target, Hashtable args)
	{
		Launch (target, false, args);
	}

	public static void RotateTo (GameObject target, Vector3 rotation, float time)
	{
		RotateTo (target, Hash ("rotation", rotation, "time", time));
	}

	public static void RotateTo (GameObject target, Hashtable args)
	{
		Launch (target, true, args);
	}

	// Called every frame: eases the object toward the position, a share of the way each frame.
	public static void MoveUpdate (GameObject target, Vector3 position, float time)
	{
		target.transform.position = Vector3.Lerp (target.transform.position, position, time > 0 ? Time.deltaTime / time : 1f);
	}

	// A new tween of the same kind replaces the one running on the object.
	private static void Launch (GameObject target, bool rotating, Hashtable args)
	{
		foreach (iTween old in target.GetComponents<iTween> ()) {
			if (old.rotating == rotating) {
				Destroy (old);
			}
		}
		iTween tween = target.AddComponent<iTween> ();
		tween.rotating = rotating;
		if (args ["path"] is Vector3[]) {
			tween.points = (Vector3[])args ["path"];
		} else if (args.ContainsKey ("position")) {
			tween.points = new Vector3[] { (Vector3)args ["position"] };
		}
		if (args.ContainsKey ("rotation")) {
			tween.toAngles = (Vector3)args ["rotation"];
		}
		tween.time = args.ContainsKey ("time") ? Number (args ["time"]) : 1f;
		tween.speed = args.ContainsKey ("speed") ? Number (args ["speed"]) : 0f;
		tween.delay = args.ContainsKey ("delay") ? Number (args ["delay"]) : 0f;
		if (args ["easetype"] is EaseType) {
			tween.easeType = (EaseType)args ["easetype"];
		}
		tween.onComplete = args ["oncomplete"] as string;
		tween.orientToPath = args ["orienttopath"] is bool && (bool)args ["orienttopath"];
		tween.elapsed = -tween.delay;
	}

	private static float Number (object value)
	{
		return System.Convert.ToSingle (value);
	}

	private float Ease (float t)
	{
		switch (easeType) {
		case EaseType.linear:
			return t;
		case EaseType.easeInQuad:
			return t * t;
		case EaseType.easeOutQuad:
			return -t * (t - 2f);
		case EaseType.easeInOutQuad:
			return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
		default:
			return t * t * t;
		}
	}

	// The point at a share of the path's length.
	private static Vector3 Along (Vector3[] path, float share)
	{
		float total = 0;
		for (int i = 1; i < path.Length; i++) {
			total += Vector3.Distance (path [i - 1], path [i]);
		}
		float left = share * total;
		for (int i = 1; i < path.Length; i++) {
			float d = Vector3.Distance (path [i - 1], path [i]);
			if (left <= d && d > 0) {
				return Vector3.Lerp (path [i - 1], path [i], left / d);
			}
			left -= d;
		}
		return path [path.Length - 1];
	}

	private void Begin ()
	{
		if (rotating) {
			fromAngles = transform.eulerAngles;
			return;
		}
		Vector3[] path = new Vector3[points.Length + 1];
		path [0] = transform.position;
		points.CopyTo (path, 1);
		points = path;
		if (speed > 0) {
			float length = 0;
			for (int i = 1; i < points.Length; i++) {
				length += Vector3.Distance (points [i - 1], points [i]);
			}
			time = length / speed;
		}
	}

	void Update ()
	{
		if (!begun && elapsed + Time.deltaTime >= 0) {
			begun = true;
			Begin ();
		}
		elapsed += Time.deltaTime;
		if (elapsed < 0) {
			return;
		}
		float eased = Ease (time > 0 ? Mathf.Clamp01 (elapsed / time) : 1f);
		if (rotating) {
			transform.eulerAngles = fromAngles + (toAngles - fromAngles) * eased;
		} else {
			Vector3 next = Along (points, eased);
			if (orientToPath && next != transform.position) {
				transform.LookAt (next);
			}
			transform.position = next;
		}
		if (elapsed >= time) {
			Destroy (this);
			if (onComplete != null) {
				gameObject.SendMessage (onComplete, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
