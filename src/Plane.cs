/*
 * Holds one plane type's stats: base values plus a growth per upgrade level. The level is read
 * from and saved to PlayerPrefs under a key built from the id. GetInstance caches one Plane per
 * type from Data.planes, and weapons come from the shared static pws table through this plane's
 * weaponIds.
 */
using UnityEngine;
public class Plane
{
	public const int MAX = 3;
	public const int WEAPON_MAX = 3;//飞机能装备的最大武器数
    public const int UPGRADE_MAX = 5;    //升级的最大级别
    
	public const int ATK_MAX = 140;        //攻击的设计最大值
    public const int DEP_MAX = 60;        //防御的设计最大值
    public const int HP_MAX = 545;         //HP的设计最大值
    public const byte WT_SHOT = 0;
    public const byte WT_LASER = 1;
    public const byte WT_CURVE = 3;
    public const byte WT_TRAIL = 4;
    public const byte WT_CURVE_ROCK = 6;
    public const byte WT_SUPER = 7;
    private	int id;			//飞机的id
    private	int atk;		//攻击力
    private int dep;		//防御力
    private int hp;			//hp有多少
    private int atkGrow;	//升级的时候小攻击力增加
    private int depGrow;	//升级的时候小防御力增加
    private int hpGrow;		//升级的时候小hp增加
    private int upgrade;	//升级数据
    private int[] upgradePrices;//第n次升级的花费
    public int[] UpgradePrices{
 		get{return upgradePrices;}
 		set{upgradePrices = value;}
 	}
 	/// <summary>
 	/// Indexed by the current level; past the end of the price array it yields 0.
 	/// </summary>
 	public int UpgradePrice{
 		get{ return upgrade >= upgradePrices.Length ? 0 : upgradePrices[upgrade];}
 		set{ upgradePrices[upgrade] = value;}
 	}
    public int NextUpgradePrice
    {
    	get{ return upgrade + 1 >= upgradePrices.Length ? 0 : upgradePrices[upgrade+1];}
    }
    static Plane[] planes = new Plane[MAX];
 
 	public int Id{
 		get{return id;}
 		set{id = value;}
 	}
 	public int AtkBasic{
 		get{return atk;}
 		set{atk = value;}
 	}
 	/// <summary>
 	/// The total adds growth per level, for example atk 100, growth 8 and level 3 give 124. The
 	/// setter writes only the base value.
 	/// </summary>
 	public int Atk{
 		get{return atk + (upgrade * atkGrow);}
 		set{atk = value;}
 	}
 	public int DepBasic{
 		get{return dep;}
 		set{dep = value;}
 	}
 	public int Dep{
 		get{return dep + (upgrade * depGrow);}
 		set{dep = value;}
 	}
 	public int HpBasic{
 		get{return hp;}
 		set{hp = value;}
 	}
 	public int Hp{
 		get{return hp + (upgrade * hpGrow);}
 		set{hp = value;}
 	}
 	public int AtkGrow{
 		get{return atkGrow;}
 		set{atkGrow = value;}
 	}
 	public int DepGrow{
 		get{return depGrow;}
 		set{depGrow = value;}
 	}
 	public int HpGrow{
 		get{return hpGrow;}
 		set{hpGrow = value;}
 	}
 	public int Upgrade{
 		get{return upgrade;}
 		set{upgrade = value;}
 	}
 	public int[] WeaponIds{
 		get{return weaponIds;}
 		set{weaponIds = value;}
 	}
 	//构造方法--初始化升级数据
	public Plane(int id)
	{
		this.id = id;
		upgrade = PlayerPrefs.GetInt("Plane|"+id.ToString()+"|Upgrade",0);
	}
 	/// <summary>
 	/// Stops at UPGRADE_MAX, 5, and saves the new level at once.
 	/// </summary>
 	public bool UpgradePlane()
	{
		if(upgrade >= UPGRADE_MAX) return false;
		upgrade++;
		PlayerPrefs.SetInt("Plane|" + id.ToString() + "|Upgrade",upgrade);
		return true;
	}
	/// <summary>
	/// Only raises the level, clamped to 0 through 5, and writes nothing to PlayerPrefs.
	/// </summary>
	public bool UpgradePlane(int upgrade)
	{
		if(upgrade < this.upgrade) return false;
		this.upgrade = Mathf.Clamp(upgrade,0,UPGRADE_MAX);
		return true;
	}

	//武器使用
    public Weapon PlaneWeapon(int weaponIndex)
	{
		if(weaponIndex >= weaponIds.Length ) Debug.Log("out range weaponIndex = " + weaponIndex);
		return pws[weaponIds[weaponIndex]];
    }
	//根据飞机种类索引找到其中一个飞机实例来继续设置
	public static Plane GetInstance(int planeType)
	{
		if(planes[planeType] == null) planes[planeType] = Data.planes[planeType];
		return planes[planeType];
	}
	public string ToString()
    {
        return "Plane >> id = "+id+", atk = "+atk+", dep = "+dep+", hp = "+hp;
    }
    public void Print()
    {
        Debug.Log(ToString());
    }
	//所有武器 静态成员定义
    public static Weapon[] pws;
	//飞机装备的武器索引
	int[] weaponIds;
    //武器
    public class Weapon
    {
    	public const float DELAY = 0.08f;//使用一个成员表示4个生成的武器之间的延迟
    	private int id;
    	private int type;
    	private float atkRatio;
    	private float delay;
    	public int Id{
    		get{return id;}
    		set{id = value;}
    	}
    	public int Type{
    		get{return type;}
    		set{type = value;}
    	}
    	public float AtkRatio{
    		get{return atkRatio;}
    		set{atkRatio = value;}
    	}
    	public float Delay
    	{
    		get{return delay;}
    		set{delay = value;}
    	}
 	 	public string ToString()
	    {
	        return "Plane.Weapon >> id = "+id+", type = "+type;
	    }
	    public void Print()
	    {
	        Debug.Log(ToString());
	    }
    }
}
