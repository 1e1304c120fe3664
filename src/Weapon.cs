/*
 * Fires bullets in timed volleys for an enemy or, when isFriend, for the player's wing. Start
 * copies the bullet types, fill style, shoot type and group types from the Data.weapon entry for
 * weaponId, and OnEnable resets the timers and takes its attack from the owning Enemy or its
 * enabled limb. FixedUpdate gates firing, then runs two timers in turn: timeOfBS waits between
 * volleys, after which GroupBegin enters group mode. In group mode timeOfBG waits between groups
 * and each Shoot spawns one group. When the BulletShoot reports shootIndex depleted, ShootEnd
 * restarts the cycle unless isOneShot.
 */
using UnityEngine;

public class Weapon : GameScript
{
    /// <summary>
    /// Fill styles choose a bullet type for each bullet. SINGLE uses the first entry for all,
    /// WITHROW indexes by group number (shootIndex), and WITHCOL indexes by the bullet's position
    /// within its group.
    /// </summary>
    public const byte FS_SINGLE= 0;
    public const byte FS_WITHROW = 1;
    public const byte FS_WITHCOL = 2;

    public int weaponId;
    public float atk;
    internal byte fillStyle;
    public bool isFriend;
    public bool isGround;
    public Transform startPositon;
    public bool isTrapShooting;
    internal bool catchShootingRotation;
    public bool isOneShot;
    public float waitTime;
    internal float waitClock;

    internal int[] bulletTypes;
    /// <summary>
    /// When this inspector list has entries, it is used in place of the types copied from Data.
    /// </summary>
    public int[] bulletTypesFromUnity;

    internal int id;
    protected int shootIndex = 0;
    internal int bulletShootType;
    internal int[] bulletGroupTypes;
    
    internal int angle = 0;

    private float timeOfBS = 0;
    private float timeOfBG = 0;
    protected bool isShoot = false;
    protected bool isGroup = false;

    private int showPhase;
    private int hidePhase;

    private bool visible = false;
    private Quaternion tar;

    protected Enemy enemy;
    protected AI ai;
    private Vector3 tempVector3;
	// Use this for initialization
    protected virtual void Start ()
    {
        // Data.weapon must hold an entry at weaponId, which serves as the template for this
        // weapon's shooting settings.
        Weapon weaponData = Data.weapon[weaponId];
        bulletTypes = weaponData.bulletTypes;
        fillStyle = weaponData.fillStyle;
        bulletShootType = weaponData.bulletShootType;
        bulletGroupTypes = weaponData.bulletGroupTypes;
        // A nonzero angle turns the weapon once around its own up axis at start; 90 gives a
        // quarter turn.
        if (angle!=0)
        {
            transform.rotation *= Quaternion.AngleAxis(angle, Vector3.up);
        }
        // The AI is looked up only here, and GroupBegin and ShootEnd call it for trap weapons.
        if(isTrapShooting || isGround)
        {
            ai = Tool.GetComponentInFathers<AI>(transform);
        }
	}

    void OnEnable()
    {
        // The first group after each enable waits 0.3 s (scaled by anger), while timeOfBS 0 lets
        // the first volley begin on the first step that passes the gates.
        timeOfBG = 0.3f;
        timeOfBS = 0;
        shootIndex = 0;
        waitClock = waitTime;
        ShootBegin();
        if (!enemy)
        {
            enemy = Tool.GetComponentInFathers<Enemy>(this.transform);
        }
        InitAtk();
    }

    void OnLimbEnable(Limb limb)
    {
        enabled = true;
    }

    void OnLimbDisplay(Limb limb)
    {
        enabled = false;
    }

    #region 子弹攻击力
    /// <summary>
    /// 每个weapon都拥有不同攻击力，此攻击力通过父地对象而来。
    /// </summary>
    private void InitAtk()
    {
        // A nonzero atk set in the inspector or through SetAtk is kept, and only zero is replaced
        // by the owner's value.
        if (atk != 0)
        {
            return;
        }
        atk = GetAtkFromFather();
    }

    /// <summary>
    /// Enemies that are not weak take their attack from the enabled limb when it has a life;
    /// otherwise, and for weak enemies, the enemy's own life supplies it. No enemy, or an enemy
    /// without a life, gives 0.
    /// </summary>
    private int GetAtkFromFather()
    {
        if (!enemy || (enemy.life == null))
        {
            return 0;
        }
        if (!Enemy.IsWeak(enemy.tag))
        {
            GameObject limb = enemy.GetEnabledLimb();
            if (limb) {
                Limb limbScript = limb.GetComponent<Limb>();
                if(limbScript && limbScript.life != null) {
                    return limbScript.life.GetAtk();
                }
            }
        }
        return enemy.life.GetAtk();
    }
    #endregion

    void FixedUpdate ()
    {
        // The gates run in this order: a paused game, a friend weapon while the player has no
        // control, an enemy that cannot attack, staging or a phase change, the initial wait, and a
        // one-shot weapon that has finished.
        if (Time.timeScale == 0)
        {
            return;
        }
        if (isFriend)
        {
            if (!Player.IsControl)
            {
                return;
            }
        }
        else if(enemy && !enemy.CanAttack())
        {
            return;
        }

        if (IsUtil())
        {
            return;
        }

        if(waitClock > 0)
        {
            waitClock -= Time.deltaTime;
            return;
        }
        // Only ShootEnd clears isShoot, so a one-shot weapon stays silent after its first volley
        // until OnEnable calls ShootBegin again.
        if(isOneShot && !isShoot)
        {
            return;
        }
        if (IsShootEnd())
        {
            ShootEnd(isOneShot);
        }
        else
        {
            UpdateShooting();
        }
	}

    protected void UpdateShooting()
    {
        if (isGroup)
        {
            RunBulletGroup();
        }
        else
        {
            RunBulletShoot();
        }
    }

    protected bool IsUtil()
    {
        if (!enemy)
        {
            return false;
        }
        return IsStage() || IsChangePhase();
    }

    private bool IsStage()
    {
        // Holds fire while AtSapce(40) is false, or for a Boss while the UI warning shows; &&
        // binds tighter than ||.
        return !enemy.AtSapce(40) || enemy.tag == "Boss" && UI.IsWarning();
    }

    private bool IsChangePhase()
    {
        return enemy.IsChangePhase();
    }

    /// <summary>
    /// 子弹形状确定后，运行子弹组时间
    /// </summary>
    private void RunBulletShoot()
    {
        if (timeOfBS > 0)
        {
            timeOfBS -= GetDeltaTime();
        }
        else
        {
            GroupBegin();
        }
    }

    private void RunBulletGroup() {
        if (timeOfBG > 0) {
            timeOfBG -= GetDeltaTime();

        } else {
            Shoot(GetBulletShoot(), GetBulletGroup());
        }
    }

    /// <summary>
    /// Timers run faster with the enemy's anger; anger 2 makes a 1 s wait last 0.5 s. A weapon
    /// without an owning enemy uses plain time.
    /// </summary>
    protected float GetDeltaTime()
    {
        if (enemy)
        {
            return enemy.anger * Time.deltaTime;
        }
        else
        {
            return Time.deltaTime;
        }
    }

    internal void SetAtk(float atk)
    {
        this.atk = atk;
    }

    /// <summary>
    /// Each group advances shootIndex, which selects the next group type and the WITHROW bullet
    /// type, and the group wait is reset to this group's waitTime.
    /// </summary>
    private void Shoot(BulletShoot sg, BulletGroup bg)
    {
        CreateBullet(sg, bg);
        // 更替子弹组时间
        shootIndex++;
        timeOfBG = bg.waitTime;
    }

    private void CreateBullet(BulletShoot sg, BulletGroup bg)
    {
        // 射击基点
        float startPoint = bg.GetStartPoint(bg.anchor);    
        // Bullet i gets the ratio startPoint + i; if startPoint is -1 and num is 3, the ratios
        // passed are -1, 0 and 1.
        for (int i = 0; i < bg.num; i++) {
            // 根据 BulletType 类型确定子弹的显示模型
            int bulletType = bulletTypesFromUnity.Length == 0 ? GetBulletType(shootIndex, i) : GetBulletTypeFromUnity(shootIndex,i);
            GameObject bullet;
            
            if (isFriend) {
                bullet = Player.Instance.AddWingBullet(bulletType + string.Empty, Vector3.one, transform.position,  transform.rotation * GetBulletQuaternion(sg, bg, startPoint + i));
                AddTrailWithPlayer(bullet);
            }
            else if(isGround)
            {
                // Ground bullets spawn at the point that FlatSpace.SkySpace.RaycastByPoint returns
                // for the camera and weapon positions. They aim from there at the AI target when
                // one exists, and otherwise follow the weapon's rotation.
                tempVector3 = FlatSpace.SkySpace.RaycastByPoint(Camera.main.transform.position, transform.position, 100).point;
                bullet = Enemy.AddBullet(bulletType, atk, tempVector3, (ai && ai.target ? Quaternion.LookRotation(ai.target.transform.position - tempVector3) : transform.rotation) * GetBulletQuaternion(sg, bg, startPoint + i));
            }
            else
            {
                bullet = Enemy.AddBullet(bulletType, atk, transform.position, transform.rotation * GetBulletQuaternion(sg, bg, startPoint + i));
            }
            // Both options need the spawned bullet to carry an AI component.
            if (startPositon)
            {
                bullet.GetComponent<AI>().StartAIAfterToPosition(startPositon.position);
            }
            if (catchShootingRotation)
            {
                bullet.GetComponent<AI>().SetTarRotation(tar);
            }
        }
    }

    /// <summary>
    /// A friend bullet whose Bullet script names a trail gets that trail prefab from the player's
    /// bullet manager; an empty name or a missing Bullet script adds nothing.
    /// </summary>
    private void AddTrailWithPlayer(GameObject bullet)
    {
        Bullet bulletScript = bullet.GetComponent<Bullet>();
        if(!bulletScript) {
            return;
        }
        string trailName = bulletScript.trailName;
        if(trailName == string.Empty) {
            return;
        }
        GameObject prefab = Player.BulletMng.GetMemberPrefabs(trailName);
        Player.Instance.AddTrail(bullet, prefab);
    }

    /// <summary>
    /// [每种子弹组，每种子弹] 子弹类型
    /// </summary>

    private int GetBulletType(int shootIndex, int groupIndex) {
        if (bulletTypes == null) {
            return 0;
        }
        switch(fillStyle) {
            case FS_SINGLE:
                return bulletTypes[0];
            case FS_WITHROW:
                return bulletTypes[shootIndex];
            case FS_WITHCOL:
                return bulletTypes[groupIndex];
            default :
                return 0;
        }
    }

    private int GetBulletTypeFromUnity(int shootIndex, int groupIndex)
    {
        if (bulletTypesFromUnity == null)
        {
            return 0;
        }
        switch (fillStyle)
        {
            case FS_SINGLE:
                return bulletTypesFromUnity[0];
            case FS_WITHROW:
                return bulletTypesFromUnity[shootIndex];
            case FS_WITHCOL:
                return bulletTypesFromUnity[groupIndex];
            default:
                return 0;
        }
    }

    private Quaternion GetBulletQuaternion(BulletShoot sg, BulletGroup bg, float ratio) {
        // The shoot-level rotation for the weapon's up axis is multiplied by the group rotation
        // for this bullet's ratio.
        return sg.GetQuaternion(transform.up) * bg.GetQuaternion(ratio, transform.up);
    }

    /// <summary>
    /// Entering group mode pauses the AI for trap weapons. With catchShootingRotation it captures
    /// this object's AI target rotation once, so every bullet in the volley receives the same
    /// rotation.
    /// </summary>
    protected void GroupBegin() {
        isGroup = true;
        if (isTrapShooting)
        {
            ai.Pause();
        }

        if (catchShootingRotation)
        {
            tar = GetComponent<AI>().GetTarRotation();
        }
    }
    protected bool IsShootEnd()
    {
        return GetBulletShoot().IsDepleted(shootIndex);
    }

    protected void ShootBegin() {
        shootIndex = 0;
        isShoot = true;
    }

    /// <summary>
    /// A repeating weapon waits the BulletShoot's waitTime before its next volley and restarts at
    /// group 0, and a trap weapon resumes its AI in either case.
    /// </summary>
    protected void ShootEnd(bool isOneShot) {
        isGroup = false;
        isShoot = false;
        if (!isOneShot)
        {
            timeOfBS = GetBulletShoot().waitTime;
            ShootBegin();
        }
        if (isTrapShooting)
        {
            ai.Continue();
        }
    }

    private BulletShoot GetBulletShoot() {
        return Data.bulletShoot[bulletShootType];
    }

    private BulletGroup GetBulletGroup() {
        return Data.bulletGroup[GetBulletGroupType(shootIndex)];
    }

    private int GetBulletGroupType(int shootIndex) {
        // Group types cycle with shootIndex; with three types, the fourth group (index 3) uses the
        // first type again.
        return bulletGroupTypes[shootIndex % bulletGroupTypes.Length];
    }

    internal void Print() {
        print("*Weapon id = " + id + ", fillStyle = " + fillStyle + ", bulletShootType = " + bulletShootType);
        if(bulletTypes == null) {
            return;
        }
        for (int i = 0; i < bulletTypes.Length; i++) {
            print("bulletTypes[" + i + "] = " + bulletTypes[i]);
        }
    }
}
