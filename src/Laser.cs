/*
 * A beam object that stretches its mesh along its local z axis to reach a set distance or, with
 * autoScale, the nearest hit on targetLayer. Awake records the mesh's size and Start stretches the
 * beam to distance. Each enable begins an awake phase in which SetScale is called with a first
 * argument rising from 0 toward 0.5, and no raycast runs until that phase ends. After that,
 * FixedUpdate casts on each step and keeps the hit in Rayhit for other code to read.
 */
using UnityEngine;

public class Laser : ResourceObject {
    public LayerMask targetLayer;
    public float distance;
    private float widthScale = 1;
    public float awakeTime;
    private float awakeClock;
    public bool castAll;
    public bool autoScale;

    private RaycastHit rayhit;
    private RaycastHit[] rayhits;
    public RaycastHit Rayhit {
        get { return rayhit; }
        set { rayhit = value; }
    }

    public delegate void RayhitHandler();
    public event RayhitHandler rayhitHandler;

    /// <summary>
    /// A point 1000 units along the forward direction, measured from the world origin rather than
    /// from the laser's position; it stands in as the hit point when nothing is hit.
    /// </summary>
    public Vector3 DefaultPoint {
        get { return 1000 * transform.forward; }
    }

    private float forwardScale;
    private float delay;
    private float time;

    void Awake() {
        defaultScale = transform.localScale;
        // The z scale is the wanted length divided by size.z; for example, distance 10 on a mesh 2
        // units deep gives a z scale of 5.
        size = GetComponent<MeshFilter>().mesh.bounds.size;
        time = delay;
    }

    void Start() {
        SetForward(distance);
    }

    private Vector3 size;

	/// <summary>
	/// Resets the hit point and restarts the awake phase; with awakeTime 0 the clock is already
	/// done, so no growth step is taken.
	/// </summary>
	void OnEnable() {
        rayhit.point = DefaultPoint;
        awakeClock = awakeTime;
        if (awakeClock > 0) {
            SetScale((awakeTime - awakeClock) / awakeTime / 2, 1, 1);
        }
    }

    private bool isHit;
    void FixedUpdate() {
        // During the awake phase the first SetScale argument is elapsed time / awakeTime / 2; with
        // awakeTime 1 and 0.4 s left, it is 0.3.
        if (awakeClock > 0) {
            awakeClock -= Time.deltaTime;
            SetScale((awakeTime - awakeClock) / awakeTime / 2, 1, 1);
            return;
        }
        SetScale(1);
        isHit = RaycastAll();
        AutoScale(isHit);
    }

    public void SetForward(float distance) {
        forwardScale = distance / size.z;
        transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, forwardScale);
    }

    /// <summary>
    /// Works only with autoScale set. The beam's length follows the hit distance, and when nothing
    /// is hit it falls back to distance and the hit point is reset to DefaultPoint.
    /// </summary>
    private void AutoScale(bool isHit) {
        if (!autoScale)
            return;
        if(isHit) {
            forwardScale = rayhit.distance / size.z;
        } else {
            rayhit.point = DefaultPoint;
            forwardScale = distance / size.z;
        }
        forwardScale = isHit ? rayhit.distance / size.z
            : distance / size.z;
        ApplyScale();
    }

    private void ApplyScale() {
        transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, forwardScale);
    }

    /// <summary>
    /// While time is positive the cast is skipped and returns false. With castAll every hit along
    /// the ray is gathered and the nearest is kept; otherwise Physics.Raycast fills rayhit
    /// directly.
    /// </summary>
    private bool RaycastAll() {
        if (time > 0) {
            time -= delay;
            rayhits = null;
            return false;
        }
        time = delay;
        if(castAll) {
            rayhits = Physics.RaycastAll(transform.position, transform.forward, distance, targetLayer.value);
            // RaycastAll returns an empty array when nothing is hit. The nearest hit is kept in
            // rayhit, which AutoScale and the bullet read.
            for (int i = 0; i < rayhits.Length; i++) {
                // i == 0 takes the first hit without a comparison, so a hit left over from an
                // earlier step never wins.
                if (i == 0 || rayhits[i].distance < rayhit.distance)
                    rayhit = rayhits[i];
            }
            return rayhits.Length > 0;
        } else {
            if (Physics.Raycast(transform.position, transform.forward, out rayhit, distance, targetLayer.value)) {
                return true;
            }
        }
        return false;
    }

}
