/*
 * Spawns pickups from a pool: a byte key maps to a name, each name gets a container child under
 * this object, and inactive children are reused before a new prefab copy is made. Item.Awake must
 * run first, since it sets grandfather and fills names. Objects that deactivate themselves become
 * free for the next AddItem. DropGold scatters coins through this path, and Free empties the
 * containers and forgets them.
 */
using UnityEngine;
using System.Collections.Generic;

public class Item : MonoBehaviour
{	
	public const byte CAPSULE = 0;
	public const byte UPGRADER = 1;
	public const byte MONEY = 2;
	public static Item me;
	public static Transform grandfather;
	//所有道具的名称 所有道具物体 所有道具的分类组织 
	public static Dictionary<byte,string> names = new Dictionary<byte, string>();
	public static Dictionary<string , GameObject> items = new Dictionary<string , GameObject>();//所有道具物体 
	public static Dictionary<string , Transform> fathers = new Dictionary<string, Transform>();//3种父物体
	static float offCol = 2.0f;
	static float offRow = 2.0f;
	public static Quaternion back = Quaternion.AngleAxis(180,Vector3.up);
	void Awake()
	{	
		me = this;
		grandfather = transform;
		//所有道具的名称 和 字符串对应关系
		if(names.Count == 0)
		{
			names.Add(CAPSULE,"capsule");
			names.Add(MONEY,"money");
			names.Add(UPGRADER,"upgrader");
		}
	}
	public static GameObject AddItem(byte key,Transform trans)
	{
		string name;
		if(names.TryGetValue(key,out name))
		{
			return AddItem(name,trans);
		}
		return null;
	}
	public static GameObject AddItem(byte key,Vector3 position)
	{
		string name;
		if(names.TryGetValue(key,out name))
		{
			return AddItem(name,position);
		}
		return null;
	}
	public static GameObject AddItem(byte key,Vector3 position,Quaternion rotation)
	{
		string name;
		if(names.TryGetValue(key,out name))
		{
			return AddItem(name,position,rotation);
		}
		return null;
	}
	public static GameObject AddItem(string name,Transform trans)
	{
		return AddItem(name,trans.position,trans.rotation);
	}
	public static GameObject AddItem(string name,Vector3 position,Quaternion rotation)
	{
		// A name with no container gets a new one here, so the pool search below starts empty and
		// falls through to instantiation.
		Transform father = GetFather(name);
		//1.活动中的物体直接返回
		GameObject obj = ShowItem(father,position,rotation);
		if(obj) return obj;
		GameObject itemObj;
		// On a miss in items, the prefab is loaded from Resources under Prefabs/Item using the
		// same name.
		if(!items.TryGetValue(name,out itemObj))//导入确定物体
			itemObj = Resources.Load("Prefabs/Item/"+name) as GameObject;
		//2.创建物体指定父物体
		obj = Instantiate(itemObj,position,rotation) as GameObject;
		obj.transform.parent = father;
		return obj;
	}
	public static GameObject AddItem(string name,Vector3 position)
	{				
		Transform father = GetFather(name);
		if(!father) return null;
		//1.活动中的物体直接返回
		GameObject obj = ShowItem(father,position);
		if(obj) return obj;
		GameObject itemObj;
		if(!items.TryGetValue(name,out itemObj))
			itemObj = Resources.Load("Prefabs/Item/"+name) as GameObject;
		//2.创建物体指定父物体
		obj = Instantiate(itemObj,position,itemObj.transform.rotation) as GameObject;
		obj.transform.parent = father;
		return obj;
	}
	//0.得到父物体
	static Transform GetFather(string name)
	{
		Transform father;
		if(!fathers.TryGetValue(name,out father))
		{
			father = new GameObject(name).transform;
			father.name = name;
			father.parent = grandfather;
			fathers.Add(name,father);
		}
		return father;
	}
	/// <summary>
	/// Returns the first inactive child after moving and reactivating it, or null when every child
	/// is active or there are none.
	/// </summary>
	static GameObject ShowItem(Transform father,Vector3 position)
	{
		for(int i=0;i<father.childCount;i++)
		{
			Transform trans = father.GetChild(i);
			if(!trans.gameObject.active)
			{
				trans.position = position;
				trans.gameObject.SetActiveRecursively(true);
				return trans.gameObject;
			}
		}
		return null;
	}
	static GameObject ShowItem(Transform father,Vector3 position,Quaternion rotation)
	{
		for(int i=0;i<father.childCount;i++)
		{
			Transform trans = father.GetChild(i);
			if(!trans.gameObject.active)
			{
				trans.position = position;
				trans.rotation = rotation;
				trans.gameObject.SetActiveRecursively(true);
				return trans.gameObject;
			}
		}
		return null;
	}
	/// <summary>
	/// Coins land at random points in a rectangle around position; num must be at least 1, since
	/// row is a divisor. Example: num 5 gives row 2 and col 3, so x falls in position.x ±2 and z in
	/// position.z ±3.
	/// </summary>
	public static void DropGold(int num,int one, Vector3 position)
	{
		int row = Mathf.RoundToInt(Mathf.Sqrt(num));
		int col = ((num-1) / row) +1;
		float col_start = position.x - row * offCol/2;
		float row_start = position.z - col * offRow/2;
		for(int i=0;i<num;i++)
		{
			Vector3 temp = new Vector3(col_start+row*offCol*Random.value, position.y,
									row_start+col*offRow*Random.value);
			GameObject money = AddItem(MONEY,temp);
			// Each coin, new or reused, gets Init from its AI component.
			money.GetComponent<AI>().Init();
		}
	}
	/// <summary>
	/// After the dictionaries are cleared, the next AddItem builds fresh containers.
	/// </summary>
	public static void Free()
	{
		foreach(string name in fathers.Keys)
		{
			Transform father;
			if(fathers.TryGetValue(name,out father)) Tool.DestoryChirldrens(father);
		}
		items.Clear();
		fathers.Clear();
	}
}
