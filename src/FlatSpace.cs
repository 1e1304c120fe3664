using UnityEngine;

/// <summary>
/// 平面空间
/// A flat layer of the stage (the sky the planes fly in, the ground below), given by its collider
/// on stayLayer. lt and rt are its far-left and far-right corners.
/// </summary>
public class FlatSpace : MonoBehaviour
{
	public static FlatSpace SkySpace;
	public static FlatSpace GroundSpace;

	public bool isGround;
	public LayerMask stayLayer;
	private RaycastHit rayhit;

	void Awake ()
	{
		if (isGround) {
			GroundSpace = this;
		} else {
			SkySpace = this;
		}
	}

	public RaycastHit Rayhit {
		get { return rayhit; }
	}

	public Vector3 lt {
		get {
			Bounds b = collider.bounds;
			return new Vector3 (b.min.x, b.center.y, b.max.z);
		}
	}

	public Vector3 rt {
		get {
			Bounds b = collider.bounds;
			return new Vector3 (b.max.x, b.center.y, b.max.z);
		}
	}

	/// <summary>
	/// Whether a position lies over the space, widened by maxX on each side and by offsetZ at the
	/// near and far edges.
	/// </summary>
	public bool Contains (Vector3 position, float maxX, float offsetZ)
	{
		Bounds b = collider.bounds;
		return position.x >= b.min.x - maxX && position.x <= b.max.x + maxX
			&& position.z >= b.min.z - offsetZ && position.z <= b.max.z + offsetZ;
	}

	/// <summary>
	/// Casts from the camera through a screen point; the space that is hit keeps the hit in Rayhit.
	/// </summary>
	public static bool RaycastByScreen (Camera camera, Vector2 screenPoint, int layer)
	{
		RaycastHit hit;
		if (!Physics.Raycast (camera.ScreenPointToRay (screenPoint), out hit, camera.farClipPlane, layer)) {
			return false;
		}
		FlatSpace space = hit.collider.GetComponent<FlatSpace> ();
		if (!space) {
			return false;
		}
		space.rayhit = hit;
		return true;
	}

	/// <summary>
	/// Where the line from one point through another meets this space.
	/// </summary>
	public RaycastHit RaycastByPoint (Vector3 from, Vector3 through, float distance)
	{
		RaycastHit hit;
		Physics.Raycast (from, through - from, out hit, distance, stayLayer.value);
		rayhit = hit;
		return hit;
	}
}
