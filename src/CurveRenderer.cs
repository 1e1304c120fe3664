using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 曲线激光
/// A beam bent by curve: keys 0 (root), Bullet.POINT_MIDDLE and Bullet.POINT_TAIL give the sideways
/// offset along its length. Each step it is laid out in segments, drawn by its line renderer, and
/// what each segment passes through on targetLayer is kept in Hits. It hurts only after delay.
/// </summary>
public class CurveRenderer : MonoBehaviour
{
	public AnimationCurve curve = new AnimationCurve (new Keyframe (0, 0), new Keyframe (0.5f, 0), new Keyframe (1, 0));
	public float length = 30f;
	public float width = 10f;
	public int segments = 10;
	public float delay = 0.2f;
	public LayerMask targetLayer;

	private List<RaycastHit> hits = new List<RaycastHit> ();
	private LineRenderer lineRenderer;
	private float clock;

	public List<RaycastHit> Hits {
		get { return hits; }
	}

	public LineRenderer ThisRenderer {
		get {
			if (!lineRenderer) {
				lineRenderer = GetComponent<LineRenderer> ();
			}
			return lineRenderer;
		}
	}

	void OnEnable ()
	{
		clock = delay;
	}

	public bool IsDelay ()
	{
		return clock > 0;
	}

	public void MoveCurve (int point, float value)
	{
		Keyframe key = curve.keys [point];
		key.value = value;
		curve.MoveKey (point, key);
	}

	public void MoveCurve (int point, float value, float inTangent, float outTangent)
	{
		Keyframe key = curve.keys [point];
		key.value = value;
		key.inTangent = inTangent;
		key.outTangent = outTangent;
		curve.MoveKey (point, key);
	}

	void FixedUpdate ()
	{
		if (clock > 0) {
			clock -= Time.deltaTime;
		}
		hits.Clear ();
		Vector3 last = transform.position;
		if (ThisRenderer) {
			ThisRenderer.SetVertexCount (segments + 1);
			ThisRenderer.SetPosition (0, last);
		}
		for (int i = 1; i <= segments; i++) {
			float t = (float)i / segments;
			Vector3 point = transform.position + transform.forward * length * t + transform.right * curve.Evaluate (t) * width;
			RaycastHit hit;
			if (Physics.Raycast (last, point - last, out hit, Vector3.Distance (last, point), targetLayer.value)) {
				hits.Add (hit);
			}
			if (ThisRenderer) {
				ThisRenderer.SetPosition (i, point);
			}
			last = point;
		}
	}
}
