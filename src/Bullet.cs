/*
 * Handles bullets and beams. Awake caches the attached AI, collider, Laser and CurveRenderer. Each
 * physics step disables the bullet once it leaves the sky FlatSpace, and beams hurt whatever their
 * rays hit. Trigger contacts disable non-laser bullets: player bullets add a bounce effect on the
 * enemy, while other bullets vanish on the player or a shield, and a shield also adds an effect.
 * SetAtk passes damage down to child Weapons.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bullet : MonoBehaviour {

    // Keys of a curve beam's CurveRenderer curve: 0 is the root.
    public const int POINT_MIDDLE = 1;
    public const int POINT_TAIL = 2;

    public string trailName;
    public string hitName;

    internal string id;
    private Vector3 size;
    internal AI ai;
    private BoxCollider box;

    internal float atk;

    private Laser laser;
    private CurveRenderer curveRenderer;

    private FlatSpace flatSpace;

    private float offSpace = 10f;

    private float hurtTargetDelay;
    private float materialoff;

    private static Dictionary<string, int> aq;

	void Awake () {
        ai = GetComponent<AI>();
        box = GetComponent<BoxCollider>();
        // A kinematic rigidbody is not pushed by physics.
        if (rigidbody)
            rigidbody.isKinematic = true;
        if (tag == "PlayerLaser")
            size = GetComponent<MeshFilter>().mesh.bounds.size;
        laser = GetComponent<Laser>();
        curveRenderer = GetComponent<CurveRenderer>();

        flatSpace = FlatSpace.SkySpace;
	}

    /// <summary>
    /// 注意只能在生成子弹之后设置
    ///     不是的话会造成先后对两个weapon设置伤害
    /// </summary>
    internal void SetAtk(float atk)
    {
        this.atk = atk;
        Weapon[] weapons = GetComponentsInChildren<Weapon>();
        foreach (Weapon weapon in weapons)
        {
            // Weapons that already have a nonzero atk keep their own value.
            if (weapon.atk != 0)
                continue;
            weapon.SetAtk(atk);
        }
    }

    public float GetMeshForwardScale(float distance)
    {
        // Example: a mesh 2 units long with distance 30 gives a scale of 15.
        return distance / size.z;
    }

    void FixedUpdate()
    {
        CheckOutScreen();
        HurtTargetByRays();
    }

    private void HurtTargetByRays()
    {
        if (laser)
        {
            if (hurtTargetDelay > 0)
            {
                hurtTargetDelay -= Time.deltaTime;
                return;
            }
            // Laser damage is applied at most once per 0.08 s, roughly 12 hits per second.
            hurtTargetDelay = 0.08f;
            HurtTargetByRay(laser.Rayhit, 0);
        }
        else if (curveRenderer)
        {
            // Once its delay is over, a curve beam applies damage for every listed hit on every
            // frame.
            if (curveRenderer.IsDelay())
                return;
            for (int i = 0; i < curveRenderer.Hits.Count; i++)
            {
                HurtTargetByRay(curveRenderer.Hits[i], i);
            }
        }

    }

    private void HurtTargetByRay(RaycastHit hit, int sortId)
    {
        Transform t = hit.transform;
        if (!t)
            return;
        if (t.tag == "Player")
        {
            // A beam touching the player hurts the player by 1000. Other hits use the player's atk
            // rather than this bullet's, checking for a Limb first and then an Enemy.
            Player.Instance.Hurt(1000);
            return;
        }

        float atk = Player.Instance.GetAtk();
        Limb limb = t.GetComponent<Limb>();
        if (limb)
        {
            limb.Hurt(atk);
            return;
        }

        Enemy enemy = t.GetComponent<Enemy>();
        if (enemy)
        {
            enemy.Hurt(atk);
            return;
        }

        Debug.Log("Hit a shit!");
    }

    internal void SetTextureOffset(float speed)
    {
        // materialoff keeps accumulating, so the texture keeps scrolling at speed units per second
        // across calls.
        materialoff += Time.deltaTime * speed;
        renderer.material.SetTextureOffset("_MainTex", new Vector2(0, materialoff));
    }

    internal void SetTextureScale(float scaleRight, float scaleForward)
    {
        // The forward scale is divided by 50.
        renderer.material.SetTextureScale("_MainTex", new Vector2(scaleRight, scaleForward / 50f));
    }

    private void CheckOutScreen()
    {
        if (!flatSpace)
            return;
        // Leaving the area disables the whole bullet hierarchy instead of destroying it.
        if (!flatSpace.Contains(transform.position, MainScript.translateMaxX, 5f))
            gameObject.SetActiveRecursively(false);
    }



    void OnTriggerEnter(Collider other)
    {
        // Player bullets go to HitEnemy whatever the other object's tag is.
        if (tag == "PlayerBullet")
        {
            HitEnemy(other);
            return;
        }
        switch (other.tag)
        {
            case "Player":
                gameObject.SetActiveRecursively(false);
                break;
            case "Shield":
                gameObject.SetActiveRecursively(false);
                MainScript.effects.AddMember(Effect.MOUMENTINVINCIBLE, other.transform, other.transform.position);
                break;
            default:
                break;
        }
    }

    private void HitEnemy(Collider other)
    {
        // Lasers are not disabled on contact and keep going.
        if (tag != "PlayerLaser")
        {
            gameObject.SetActiveRecursively(false);
            Vector3 position = transform.position;
            MainScript.effects.AddKeeper(Effect.BOUNCE, other.name,
                "BounceFather", position);
        }
    }
}
