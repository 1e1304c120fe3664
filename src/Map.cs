/*
 * Scrolls the level floor endlessly. CreateMap builds two copies of a rank's map prefab, scales
 * them to width and lays the second one floor-depth ahead of the first. Each fixed step moves the
 * parent back by GetMoveSpeed, and a copy that falls more than one depth behind jumps two depths
 * forward. Boss fights swap the floor texture, pause scrolling or slide in an extra board.
 */
using UnityEngine;

public class Map : MonoBehaviour
{public float width;
	public static Map		me;
	public static float		MOVE_SPEED;		//地图的移动速度
	public static Vector3	defaultPosition	= Vector3.zero;
	GameObject floor;
	public static Vector3	floorSize;
	
	GameObject originalMap;
	GameObject cloneMap;
	GameObject topMap;			//boss出场用的地图

	Vector3 mapLt;
	Vector3 mapRt;
	bool	isPause = false;
	
	void Awake()
	{me = this;
	}
	public void CreateMap(int gameRank)
	{
		if(originalMap){return;}
     	int[] 		maps			= {0, 1, 2, 3, 4, 5, 6, 7, 7};
		GameObject 	prefabMap 		= Resources.Load("Prefabs/Map/" + maps[gameRank]) as GameObject;
		originalMap 				= Instantiate(prefabMap) as GameObject;
		Transform	gnd				= originalMap.transform.FindChild("Floor");
		if(gnd){floor				= gnd.gameObject;}
		else	{floor				= originalMap;}
		originalMap .transform.parent = transform;
		cloneMap 					= Instantiate(prefabMap) as GameObject;
		// InitMap runs before the clone is offset, so floorSize already holds the scaled depth
		// that the Translate below uses.
		InitMap();
		cloneMap 	.transform.parent = transform;
		cloneMap 	.transform.Translate(Vector3.forward * floorSize.z);
	}
	//1.遇上boss时更新地图
	public void ChangeMap(string name)
	{
		Texture t = Resources.Load("Prefabs/Map/" + name) as Texture;
		// A map without a Floor child is its own floor, as in CreateMap.
		Transform gnd = originalMap.transform.FindChild("Floor");
		if(!gnd){gnd = originalMap.transform;}
		gnd.renderer.material.SetTexture("_MainTex", t);
		gnd = cloneMap.transform.FindChild("Floor");
		if(!gnd){gnd = cloneMap.transform;}
		gnd.renderer.material.SetTexture("_MainTex", t);
	}
	//2.overflash
	public void CreateBossbord(string path, Vector3 start)
	{if(topMap){return;}
	 GameObject tempMap	= Resources.Load(path) as GameObject;
	 topMap 			= Instantiate(tempMap, start, tempMap.transform.rotation) as GameObject;
	 MeshFilter mf		= topMap.GetComponentInChildren< MeshFilter >();
	 // The board is pushed forward by half its scaled mesh depth, then moved back one full depth
	 // over 10 seconds. It is parented beside the map rather than under it, so it doesn't scroll
	 // with the floor.
	 topMap.transform.position 		+= mf.mesh.bounds.size.z * mf.transform.lossyScale.z/2*Vector3.forward;
	 Vector3 mov		= topMap.transform.position + mf.mesh.bounds.size.z * mf.transform.lossyScale.z * Vector3.back;
	 iTween.MoveTo(topMap, mov, 10);
	 topMap				.transform.parent	= transform.parent;
	}
	
	private void InitMap()
	{transform.position = defaultPosition;
		InitPhotoAndFloorSize();
	}
	private void InitPhotoAndFloorSize()
	{floorSize			= GetFloorSizeOfMap();
	 // Example: width 60 with a raw floor 30 wide gives scale 2 on both copies. floorSize is
	 // measured again afterward so its depth reflects the new scale.
	 float horizontalSizeScale	= width / floorSize.x;
		originalMap.transform.localScale *= horizontalSizeScale;
		cloneMap.transform.localScale *= horizontalSizeScale;
	 floorSize			= GetFloorSizeOfMap();
	 mapLt				= defaultPosition + new Vector3(-floorSize.x, floorSize.y, floorSize.z)/2;
	 mapRt				= defaultPosition + new Vector3(floorSize.x, floorSize.y, floorSize.z)/2;
	}
	public float GetCameraTranlateX_Max()
	{float max_x 			= Vector3.Distance(FlatSpace.GroundSpace.lt, FlatSpace.GroundSpace.rt);
	 // Example: a floor 80 wide and a ground space 60 wide allow 10 on each side; a floor narrower
	 // than the ground gives 0.
	 float div				= floorSize.x - max_x;
	 return				div > 0 ? div/2 : 0;
	}
	public void Pause()
	{isPause = true;
	}
	void FixedUpdate()
	{if(isPause){return;}
	 FastMove();
	 moveSpeed	= GetMoveSpeed();
	 transform.Translate(moveSpeed * Vector3.back);
	 CheckMapOutScreen(originalMap);
	 CheckMapOutScreen(cloneMap);
	}
	
	private void FastMove()
	{if(fastTime == -1){return;}
	 if(fastTime > 0)
	 {fastTime	   -= Time.deltaTime;
	  speedScale	= Mathf.MoveTowards(speedScale, fastScale, fastScale * Time.deltaTime);
	 }
	 else //正常速度时，快速回归正常
	 {if(speedScale == 1)
			{//防止重复，设置一个-1
				fastTime = -1;
			}
		 speedScale		= Mathf.MoveTowards(speedScale, 1, 5F * Time.deltaTime);
	 }
	}
	public void SetFastMove(float time, float minScale, float maxScale)
	{
	 fastTime	= time;
	 speedScale	= minScale;//防止出现抖动
	 fastScale	= maxScale;
	}

//无限滚屏
	public void CheckMapOutScreen(GameObject map)
	{if(!map){return;}
	 // Example: with floorSize.z 100, a copy whose z drops below -100 is moved 200 forward, back
	 // ahead of the other copy.
	 if(map.transform.position.z < -floorSize.z)
	 {map.transform.Translate(2*floorSize.z*Vector3.forward);
	 }
	}
	
	public float GetMoveSpeed()//获取地图的移动速度
	{
		if(Launcher.state == Launcher.StateEnum.Start)
		{return 0;
		}
      // Example: outside a boss war with a 0.02 fixed step, each step moves 10 × 0.02 ×
      // speedScale, which is 0.2 units at normal scale.
      if(MainScript.me.isBossWar){MOVE_SPEED = 5;}
      else						{MOVE_SPEED = 10;}
	  return MOVE_SPEED * Time.deltaTime * speedScale;
	}
	//获取该mesh的大小对应该地图的所有mesh大小
	private Vector3 GetFloorSizeOfMap()
	{return MultVector3(GetOriginalFloorSize(), GetMapScale());
	}
	
	//获取父对象的大小
	private Vector3 GetOriginalFloorSize()
	{Vector3 floorSize = GTool.GetObjectSize(floor);
	 floorSize.x	= Mathf.Abs(floorSize.x);
	 floorSize.y	= Mathf.Abs(floorSize.y);
	 floorSize.z	= Mathf.Abs(floorSize.z);
 	 return floorSize;
	}
	//获取父对象的缩放值
	private Vector3 GetMapScale()
	{return floor.transform.lossyScale;
	}
	
	public static void	Free()
	{Destroy(me.originalMap);Destroy(me.cloneMap);me = null;
	}
	public static void	Restart()
	{me		.transform.position	= defaultPosition;
	 me		.originalMap	.transform.position	= defaultPosition;
	 me		.cloneMap		.transform.position	= defaultPosition + Vector3.forward * floorSize.z;
	}
	
	//当前映射相对于地图的移动速度
	public static float moveSpeed;
	  //以下是获取实时移动表的力度
			float speedScale = 1F;
			float fastTime;
			float fastScale;
			
	// a = (a.x*b.x, a.y*b.y, a.z*b.z)
	public static Vector3 MultVector3(Vector3 a, Vector3 b){return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);}
}
