/*
 * Runs one play session of a scrolling shooter. Static fields hold the progress that Record saves
 * and loads: current rank, money, unlocks and high scores. The scene instance, reached through me,
 * runs the level. Awake builds the pooled managers, and Start, in the play state, loads the rank's
 * enemy teams, map and music and preheats the pools. Each fixed step advances the enemy runners,
 * game time and the end-of-rank countdown. Enemy queries scan both the enemys pool branches and
 * the bosses that CreateEnemys parents under bossFather.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MainScript :GameContraler
{
	public const	byte	PLANEMAX			= 3;
	public const	byte	GS_SLOW				= 0;
	public const	byte	GS_NORMAL			= 1;
	public const	byte	GS_FAST				= 2;
	public const	byte	GS_PAUSE			= 3;
	public const	string	TAG_PLAYER			= "Player";
	public const	string	TAG_PLAYERBULLET	= "PlayerBullet";
	public const	string	TAG_BOSS			= "Boss";
	public const	string	TAG_BOSSCHAIN		= "BossChain";
	public const	string	TAG_ELITE			= "Elite";
	public const	string	TAG_ENEMY			= "Enemy";
	public const	string	TAG_ENEMYBULLET		= "EnemyBullet";
	public const	string	TAG_TRAIL			= "Trail";
	public const	string	TAG_SHIELD			= "Shield";
	/// <summary>
	/// Set in Awake; static methods such as CreateEnemys and CheckRankEnd reach instance state
	/// through it, so they need the scene object to have woken first.
	/// </summary>
	public static	MainScript me;
	
	//=========以下是当前游戏进度数据，在游戏重置时应该再初始化=========
		public static Vector3	defaultPosition 	= new Vector3(0,45,0);
		public static 	int		gameRank			= 0;
		public static 	float	gameTime			= 0;		//游戏经过了多少时间
		public static 	int		money				= 0;
		public static 	int		makings				= 0;
		public static 	int[] 	planeUnlock 		= new int[PLANEMAX]{1,0,0};
		public static 	int[]	planePrices 		= new int[PLANEMAX]{0,40656,163180};
		
		public static 	int		unlockRank			= 1;
		/// <summary>
		/// Slots stay null until Record.LoadRanks fills them, so ThisRank, AddGold and AddScore
		/// need a load first.
		/// </summary>
		public static 	Rank[]	ranks				= new Rank[Rank.RANKMAX];
		
		public static 	Rank				ThisRank			{get{return ranks[gameRank];}}
		public 		bool 				isBossWar			= false;
		public 			Player 			 	role 				;//用来配置主角
		public static	int					passRank			= -1;
		public static	int[]				highScores			= new int[Rank.RANKMAX];
	//=========以下是当前游戏进度数据=========
	internal 	List<Enemy> 		boss				= new List<Enemy>();//boss敌人
	public		static GameObject	bossFather;

	//设置程序唯一的动态对象管理器
	public static MemberManager	effects;
	public static MemberManager	enemys;
	public static MemberManager	enemyBullets;
	
	public static float translateX;
	public static float translateMaxX;
	
	void Awake()
	{me							= this;
		defaultPosition			= transform.position;
		// CreateEnemys parents bosses under this object, and HasActiveEnemy, CheckBossWar and the
		// target queries scan its children.
		bossFather	= GameObject.FindWithTag("BossFather");
		
		InitEffectFather();
		enemyBullets	= new MemberManager("EnemyBullets", FilePath.enemyBullet);
	}
	
	public static void InitEffectFather()
	{effects			= Effect.isFast ? 
							new MemberManager("Effect", FilePath.effect):
							new MemberManager("Effect",FilePath.effect,
											Effect.keys, Effect.names);
		enemys			= new MemberManager("Enemys", FilePath.enemy);
	}
	
	void Start()		 
	{
		if(Scene.IsState(Scene.ST_PLAY)){
			InitRank();
			InitCamera();
		}

	}
	
	public static bool IsPause()
	{return App.pause;
	}

	void Update()
	{switch(Scene.state)
	 {case Scene.ST_PLAY:
	  case Scene.MANUAL_PLAYING:
			ContralGame();
	  		break;
	 }
	}
	void FixedUpdate()	
	{
		if(Scene.IsState(Scene.ST_PLAY))
		{UpdateEnemy();
		}

		// Inside FixedUpdate, Time.deltaTime is the fixed step, so gameTime counts game time
		// rather than real time; Free resets it to 0.
		gameTime			+=	Time.deltaTime;
		RunRankEnd();

		// Every destoryDelay seconds of game time (15), DestoryBranchs(false) runs on enemies and
		// enemy bullets, and then the countdown restarts.
		if(destoryTime < 0)
		{enemys.DestoryBranchs(false); enemyBullets.DestoryBranchs(false);
		 destoryTime = destoryDelay;
		}
		else {destoryTime -= Time.deltaTime;}
	}
	
	//设置游戏内的各个控制逻辑
		void ContralGame()
		{	OnTouch();
		}
	
		void InitRank()
		{
			if(Game.IsChallengeMode){ChallengeEngine.StartChallengeMode();}
			// The same team list feeds EnemyRunner and PreheatEnemy, so every enemy type of the
			// rank gets a preheated pool branch.
			List<EnemyTeam> teams = Data.GetEnemyTeam(gameRank);
			EnemyRunner	.SetRunners(teams);
			
			SetGameSpeed(GS_NORMAL);
			Sound		.PlayMusic("scene");
			isBossWar		= false;
		 	Map		.me		.CreateMap(gameRank);
		 	Player.giftNum	= Player.defGiftNum;
		 	Sound.LoadRankSound();
		 	PreheatEnemy(teams);
		 	PreheatItem();
		 	PreheatEffect();
		}
		/// <summary>
		/// Ranks at or past Rank.POWER.Length skip the check; POWER has 7 entries, so ranks 7 and 8
		/// skip it. Example: rank 3 needs power 670. With 600 the game pauses at time scale 0, a
		/// tip shows and false is returned.
		/// </summary>
		public static bool CheckPower()
		{if( gameRank < Rank.POWER.Length
			&&
			Player.GetPower(Player.planeType, Player.wingType) < Rank.POWER[gameRank]
		)
			{SetGameSpeed(GS_PAUSE);
			 UI		.ShowTip(UI.TIP_LESSPOWER);
			 return false;
			}
			return true;
		}
		void PreheatEnemy(List<EnemyTeam> list)
		{foreach (EnemyTeam runner in list)
			{enemys.AddKeeper(runner.type + "", string.Empty, "Preheat", preheatPoint);}
			enemys.DestoryBranchs(true);
		}
		void PreheatItem()
		{Destroy(Item.AddItem(Item.CAPSULE, preheatPoint));
		}
		void PreheatEffect()
		{foreach (byte key in Effect.keys)
			{effects.AddMember(key, "Preheat", preheatPoint);}
			me.StartCoroutine(effects.WaitAndDestoryBranchs(3, true));
		}
		void InitCamera()
		{translateMaxX	= Map.me.GetCameraTranlateX_Max();
			translateMaxX	= 0;
		}
		public static int GetPlanePrice(int planeId)
		{return planePrices[planeId];
		}
		public static bool HasMoney(int price)
		{return money >= price;
		}
		/// <summary>
		/// Example: with money 50000, plane 1 (price 40656) leaves 9344, sets planeUnlock[1] to 1
		/// and saves through Record. With 30000 nothing changes, and the tip shows the missing
		/// 10656.
		/// </summary>
		public static bool BuyPlane(int planeId)
		{int price = GetPlanePrice(planeId);
			if(HasMoney(price))
			{money					-= price;
			planeUnlock[planeId]	 = 1;
			Record.Save();
			UI.ShowTip(UI.TIP_PAY_SUCCESS, 0.5F);
			return true;
			}
			UI.ShowPayGoldTip(price - money, 0.5F);
			return false;
		}
		public static bool BuyWing(int wingId)
		{int price = WingPlane.PRICES[wingId];
			if(HasMoney(price))
			{money							-= price;
			WingPlane.UNLOCKS[wingId]	 = true;
			Record.Save();
			UI.ShowTip(UI.TIP_PAY_SUCCESS, 0.5F);
			return true;
			}
			UI.ShowPayGoldTip(price - money, 0.5F);
			return false;
		}
		bool CanUpdateEnemyRunner()
		{return !(role.IsStage());
		} 
		public void UpdateEnemy()
		{
			EnemyRunner.Run();
		}
		public void CheckBossWar()
		{for(int i = 0; i < bossFather.transform.childCount; i++)
			{GameObject bossChild = bossFather.transform.GetChild(i).gameObject;
			 if(bossChild.active && !(bossChild.GetComponent<Enemy>().life.IsDead()))
				{return;}
			}
			isBossWar = false;
		}
		/// <summary>
		/// Plays the boss track, or "scene" plus the rank number, and clears spare pool branches.
		/// Map.GetMoveSpeed reads isBossWar to pick 5 instead of 10 for scrolling.
		/// </summary>
		public void SetBossWar(bool isWar)
		{isBossWar 		= isWar;
		 if(isBossWar)	{Sound.PlayMusic("boss");}
		 else			{Sound.PlayMusic("scene" + gameRank);}
		 
		 enemys		.DestoryBranchs(false);
		 enemyBullets	.DestoryBranchs(false);
		}
		public static void CreateEnemys(EnemyTeam runner)
		{ GameObject	g		= enemys.AddMember(runner.type + "", runner.type + "", runner.paths[0].point[0]);
		  Enemy			enemy	= g.GetComponent<Enemy>();
		 			enemy .team	= runner;
		 			enemy.Bring();
		 			enemy	.createIndex	= runner.CreateIndex;
		 // The map changes by boss type: bat pauses scrolling, lizzard and fly switch to the
		 // "Ground" texture, and bully switches to "Star". The boss then starts the boss war,
		 // joins the boss list and moves under bossFather.
		 if(Enemy.IsBoss(g.tag) || Enemy.IsBossChain(g.tag))
		 {switch(runner.type)
		  {case Enemy.TYPE_BOSS_BAT:
			Map.me.Pause();
			break;
		    case Enemy.TYPE_BOSS_LIZZARD:
			case Enemy.TYPE_BOSS_FLY		:Map.me.ChangeMap("Ground");
			break;
		    case Enemy.TYPE_BOSS_BULLY		:Map.me.ChangeMap("Star");
			break;
			}
			me		.SetBossWar(true);
			me		.boss.Add(enemy);
			g		.transform.parent	= bossFather.transform;
			 		enemy		.SetChangeTime(3F, 5F);
			 		enemy		.Wait(5F);
		 }
		 runner.CreateIndex++;
		}
		public static void AjustCamera()
		{Camera.main.transform.position = defaultPosition + translateX * Vector3.right;
		}
	public override void OnTouchBegan(GameTouch touch, int touchIndex, float x, float y)
	{if(touchIndex != 0){return;}
		role.OnTouchBegan(touch, x, y);
	}
	
	public override void OnTouchMoved(GameTouch touch, int touchIndex, float x, float y)
	{if(touchIndex != 0){return;}
		role.OnTouchMoved(touch, x, y);
	}
	
	public override void OnTouchEnded(GameTouch touch, int touchIndex, float x, float y)
	{if(touchIndex != 0){return;}
		role.OnTouchEnded(touch, x, y);
	}
	
	public static void SetCameraTranslateX(float scale)
	{translateX = 0;
	}
	public static float GetDistance(Vector3 position)
	{return Vector3.Distance(Camera.main.transform.position, position);
	}
	public static Vector3 GetScreenPoint(Vector3 position)
	{
		return Camera.main.WorldToScreenPoint(position);
	}
	public static Vector3 GetWorldPoint(Vector3 position)
	{return Camera.main.ScreenToWorldPoint(position);
	}
	
	//以下是游戏速度的控制	
	public static byte speedLevel		= GS_NORMAL;
	public static byte lastSpeedLevel	= GS_NORMAL;
	/// <summary>
	/// Returns early when the level is unchanged, so lastSpeedLevel records only real changes.
	/// Example: NORMAL then PAUSE gives lastSpeedLevel NORMAL and Time.timeScale 0. An unknown
	/// level falls back to 1.
	/// </summary>
	public static void SetGameSpeed(byte speedLevel)
	{if(MainScript.speedLevel == speedLevel){return;}
	 lastSpeedLevel		= MainScript.speedLevel;
	 MainScript.speedLevel	= speedLevel;
	 
	 float rate;
	 switch(speedLevel)
	 {case GS_PAUSE	: rate = 0.0F; break;
	  case GS_SLOW	: rate = 0.25F;break;
	  case GS_NORMAL: rate = 1F;	 break;
	  case GS_FAST	: rate = 1.5F; break;
	  default					: rate = 1.0F; break; 
	 }
	 Time.timeScale		= rate;
	}
	
		/// <summary>
		/// The rank ends only when no tip is shown, the player's deathClock is NaN and no enemy is
		/// active. A non-null rankEnd keeps RankEnd from starting a second countdown.
		/// </summary>
		public static void CheckRankEnd()
		{
			if(UI.IsShowTip()){return;}
			if(!float.IsNaN(Player.Instance.deathClock)){return;}
			if(!me.HasActiveEnemy())
			{if(me.rankEnd == null)	{me.RankEnd();}
			}
		}
		/// <summary>
		/// Checks pooled enemies in every branch, then the children of bossFather; any active
		/// object counts, whether dead or not.
		/// </summary>
		public bool HasActiveEnemy()
		{foreach (Transform child in enemys.branchs.Values)
			{for(int i = 0; i < child.childCount; i++)
				{GameObject enemy = child.GetChild(i).gameObject;
				 if(enemy.active){return true;}
				}
			}
			for(int i = 0; i < bossFather.transform.childCount; i++)
			{GameObject enemy = bossFather.transform.GetChild(i).gameObject;
			 if(enemy.active){return true;}
			}
			return false;
		}
		public static void AddGold(int gold)
		{ThisRank.GoldCount	+= gold;
		}
		public static void AddScore(int score)
		{ThisRank.Score	+= score;
		}
		public void SetHighScore()
		{if(ThisRank.Score > highScores[gameRank])
			{highScores[gameRank] = ThisRank.Score;}
		}
		public int GetHighScore()
		{return highScores[gameRank];
		}
		public static void	PrintHighScore()
		{for(int i = 0; i < highScores.Length; i++)
			{print("highScores[" + i + "] = " + highScores[i]);}
		}
		
		public static GameObject GetEnemy()
		{
			if(enemys == null || !bossFather){return null;}
			foreach (Transform child in enemys.branchs.Values)
			{for(int i = 0; i < child.childCount; i++)
				{GameObject enemy = child.GetChild(i).gameObject;
				 if(enemy.active && enemy.collider)	{return enemy;}
				}
			}
			foreach (Transform child in bossFather.transform)
			{GameObject enemy = child.gameObject;
			 if(enemy.active){return enemy;}
			}
			return null;
		}
		/// <summary>
		/// With order true each branch is walked first to last; false walks last to first. An enemy
		/// with no collider of its own is returned through its enabled limb when that limb's
		/// collider is enabled. For bosses only the limb is returned.
		/// </summary>
		public static GameObject GetActiveEnemy(bool order)//按一定的顺序拿第一个敌人，目前倒序是获取最新出现的第一个
		{if(enemys == null || !bossFather){return null;}
		 Enemy script;
		 GameObject	limb;GameObject g;
			foreach (Transform child in enemys.branchs.Values)
			{for(int i = 0; i < child.childCount; i++)
				{g			= child.GetChild(order ? i : child.childCount - i - 1).gameObject;
				 if(!g.active)	{continue;}
				 if(g.collider)	{return g;}
				 script		= g.GetComponent<Enemy>();
				 if(!script)	{continue;}
				 limb		= script.GetEnabledLimb();
				 if(!limb || !limb.collider || !limb.collider.enabled){continue;}
				 return limb;
				}
			}
			
			for(int i = 0; i < bossFather.transform.childCount; i++)
			{g			= bossFather.transform.GetChild(order ? i : bossFather.transform.childCount - i - 1).gameObject;
			 if(!g.active){continue;}
			 script		= g.GetComponent<Enemy>();
			 limb		= script.GetEnabledLimb();
			 if(!limb || !limb.collider){continue;}
			 return limb;
			}
			return null;
		}
		/// <summary>
		/// Fills num slots; when fewer targets exist, the found ones repeat in order. Example: num
		/// 5 with A and B found gives A, B, A, B, A, since slot i copies gs[(i - 2) % 2]. With none
		/// found every slot stays null.
		/// </summary>
		public static GameObject[] GetActiveEnemy(int num)
		{GameObject[] gs = new GameObject[num];
		 if(num == 0 || enemys == null || !bossFather){return gs;}
		 int index = 0;
		 GameObject g;
			foreach (Transform child in enemys.branchs.Values)
			{for(int i = 0; i < child.childCount; i++)
				{g = child.GetChild(i).gameObject;
				 if(!(g.active && g.collider)){continue;}
				 gs[index] = g;index++;
				 if(index >= num){return gs;}
				}
			}
			Enemy script;
			GameObject limb;
			for(int i = 0; i < bossFather.transform.childCount; i++)
			{g		= bossFather.transform.GetChild(i).gameObject;
			 if(!g.active){continue;}
			 script	= g.GetComponent<Enemy>();
			 limb	= script.GetEnabledLimb();
			 if(!limb || !limb.collider){continue;}
			 gs[index] = limb;index++;
			 if(index >= num){return gs;}
			}
			if(index > 0)
			{for(int i = index; i < num; i++)
				{gs[i] = gs[(i - index) % index];
				}
			}
			return gs;
		}
		
		/// <summary>
		/// Non-null while a rank-end countdown runs. RunRankEnd advances it each fixed step, and
		/// once it ends in the play state the player leaves the stage and the field is cleared.
		/// </summary>
		Index		rankEnd;
		void RankEnd()
		{rankEnd		= new Index(0F, 4F);
		 rankEnd.SetLastDirection(true);
		 ranks[gameRank].IsFinished = true;
		}
		void RunRankEnd()
		{if(rankEnd == null){return;}
		 if(rankEnd.IsEnd() && Scene.IsState(Scene.ST_PLAY))
		 {role.LeaveStage();rankEnd = null;
		  return;
		 }
		 rankEnd.ToMax(Time.deltaTime);
		}
		public bool IsRankEnd()
		{if(rankEnd == null){return false;}
		 return rankEnd.IsEnd() && Scene.IsState(Scene.ST_PLAY);
		}
		public static void		PassRank()
		{if(gameRank + 1 < ranks.Length)
			{ranks[gameRank + 1].Unlock		= true;
			}
		}
		public static bool IsUnlockPlane(int planeId)
		{return planeUnlock[planeId] != 0;
		}
		public static int GetUnlockPlane()
		{for(int i = Player.PLANE_COLOR; i>=Player.PLANE_RED;i--)
			{if(IsUnlockPlane(i)){return i;}
			}
			return Player.PLANE_RED;
		}
		/// <summary>
		/// Returns the first locked plane id from PLANE_RED up to PLANEMAX - 1, or -1 when every
		/// plane is unlocked.
		/// </summary>
		public static int GetLockPlane()
		{for(int i = Player.PLANE_RED; i < PLANEMAX; i++)
			{if(!IsUnlockPlane(i))
				{return i;
				}
			}
			return -1;
		}
		/// <summary>
		/// Full teardown: destroys bosses, pooled enemies, bullets, items, player state, map and
		/// runners. It then resets the rank's counters and game time and unloads unused assets.
		/// </summary>
		public void Free()
		{
				Tool.DestoryChirldrens(bossFather);
				foreach(Transform kind in enemys.kind){Tool.DestoryChirldrens(kind);}
		    Enemy.DestoryAllBullet();
		    	Item .Free();
				role .Free();
				Map	 .Free();
				EnemyRunner.Free();
				ThisRank.Restart();
				gameTime = 0;
				Resources.UnloadUnusedAssets();
		}
		/// <summary>
		/// With loadScene true, bosses, pooled enemies, the map and bullets are left alone. Only
		/// rank counters, items, player, runners and game time are reset, and no assets are
		/// unloaded.
		/// </summary>
		public void Free(bool loadScene)
		{if(!loadScene)
			{
				Tool.DestoryChirldrens(bossFather);
				foreach(Transform kind in enemys.kind){Tool.DestoryChirldrens(kind);}
				Map.Free();
				Enemy.DestoryAllBullet();
			}
				ThisRank.Restart();
				Item .Free();
				role .Free();
				EnemyRunner.Free();
				gameTime = 0;
		}
		public void Restart()
		{Free();
		 role.Restart();
		}

		
		void OnDestroy()
		{Sound.Free();
		}
	//以下是清理后台资源的倒计时，始终保存一个目录
			float destoryTime	= 15F;
			float destoryDelay	= 15F;
	
	/// <summary>
	/// Spawn point for preheated enemies, the capsule item and effects.
	/// </summary>
	Vector3 preheatPoint = new Vector3(100,20,100);
}
