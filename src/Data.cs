/*
 * Loads enemy, AI, bullet, weapon, life and plane tables from a binary pack into shared static
 * arrays, and turns the hard-coded rankData tables into timed lists of enemy teams. LoadDBPacks
 * opens the pack and walks its file names, handing each one to a loader. Each loader reads a
 * record count and then its fields in stored order, through the Read wrappers and the GetValue
 * helpers. Some loaders resolve references into arrays that earlier files filled, such as team
 * path ids into path. The pack is read once, guarded by the static isLoad flag, whether loading
 * starts from Awake or LoadAll. GetEnemyTeam then wraps enemyTeam templates and stamps each with a
 * cumulative time, type, count and drop taken from a rankData table.
 */
using UnityEngine;
using System.Data;
using System;

public class Data : MonoBehaviour {
	/// <summary>
	/// Byte value that the one-argument GetValue overload treats as true; any other stored byte,
	/// including 2, reads as false.
	/// </summary>
	public const byte TRUE = 1;
	/// <summary>
	/// Set to the latest instance that ran Awake, or to one created by LoadAll; static methods such
	/// as PrintEnemysLifeId reach instance loaders through it, so it must be set before they run.
	/// </summary>
	public static Data me;

	/// <summary>
	/// Prefabs indexed by enemy type, filled only by LoadEnemy; slots whose resource does not exist
	/// stay null.
	/// </summary>
	public static GameObject[] enemys;
	/// <summary>
	/// Indexed by path id, and must be filled before the EnemyTeam file is read, because team path
	/// strings are resolved into entries of this array.
	/// </summary>
	public static Path[] path;
	public static Plane[] planes;

	/// <summary>
	/// Template teams by id; GetEnemyTeam wraps each in a new EnemyTeam before setting time, type,
	/// count and drop, so those values land on the new object.
	/// </summary>
	public static EnemyTeam[] enemyTeam;
	/// <summary>
	/// Indexed by weapon id; PrintUsingEnemy looks up each enemy Weapon component's weaponId here
	/// to reach its bullet types.
	/// </summary>
	public static Weapon[] weapon;

	public static BulletShoot[] bulletShoot;
	public static BulletGroup[] bulletGroup;

	public static AIObject[] aiObj;
	public static AIMove[] aiMove;
	public static AIRotation[] aiRot;

	/// <summary>
	/// Read through GetLife, which returns null when this table is missing or the id is past its
	/// end.
	/// </summary>
	public static Life[] life;

	/// <summary>
	/// Scratch buffers that GetEnemyPathsPoint reuses across calls; after a parse they still hold
	/// the pieces of the last path string.
	/// </summary>
	string[] tempStrings;
	string[] dotStrings;

	/// <summary>
	/// Static, so one successful load serves every later Data instance; once set, Awake and LoadAll
	/// skip reading the pack.
	/// </summary>
	public static bool isLoad = false;
	static string[] tableNames = { "EnemyPoint", "EnemyPath", "EnemyTeamQuery", "WeaponQuery", "BulletShootQuery", "BulletGroupQuery", "AIObjectQuery", "AIMoveQuery", "AIRotationQuery" };
	
	/// <summary>
	/// Column indices into each row of a rankData table: the time gap since the previous row, an
	/// enemyTeam template id, the enemy type (an index into enemys), the spawn count, and the drop
	/// item value (-1 in most rows).
	/// </summary>
	public const byte RD_TIME = 0;
	public const byte RD_TEAM = 1;
	public const byte RD_TYPE = 2;
	public const byte RD_NUM  = 3;
	public const byte RD_DROP = 4;
	/// <summary>
	/// Width of every rankData row, so a table's row count equals its Length divided by RD_MAX. The
	/// time column is relative: rows that start with 0, 120 and 10 give absolute times 0, 1.2 and
	/// 1.3 after GetEnemyTeam scales each gap by 1/100.
	/// </summary>
	public const byte RD_MAX  = 5;
	
	//0.ms 1.敌机编队 2.敌机类型 3.数量 4.掉落品
	public static int[][,] rankData = new int[][,] {
		//RankPerRack_1_1
		new int[,] { 
			{ 0,64,40,1,-1 },
			
			{ 120,11,1,1,-1 }, { 10,12,1,1,-1 }, { 250,13,3,1,-1 }, { 0,14,3,1,-1 },//0_1 _25
			{ 400,24,2,1,-1 }, { 0,25,2,1,-1 },//26_35
			{ 300,47,2,1,-1 }, { 0,48,2,1,-1 },//36_55
			{ 250,46,1,1,-1 }, { 0,49,1,1,-1 },//56_65
			
			{ 0,64,40,1,-1 },
			
			{ 400,36,1,1,-1 }, { 0,37,1,1,-1 },//66_75
			{ 0,34,1,1,-1 }, { 0,35,1,1,-1 },//76_85
			{ 400,5,1,1,-1 }, { 50,5,1,1,-1 }, { 50,5,1,1,-1 }, { 50,5,1,1,-1 }, //86_105
			{ 100,11,1,1,-1 }, { 0,12,1,1,-1 },//106_115
			
			{ 0,64,40,1,-1 },
			{ 0,65,40,1,-1 },
			
			{ 200,6,1,1,1 }, { 50,6,1,1,-1 }, { 50,6,1,1,-1 }, { 50,6,1,1,-1 }, //206_225
			{ 400,48,10,1,1 },	//大黄蜂出现 226_235
			
			{ 400,56,1,1,-1 }, { 0,57,1,1,-1 },//236_245
			{ 0,58,1,1,-1 }, { 0,59,1,1,-1 },//246_255
			{ 300,13,1,1,-1 }, { 0,14,1,1,-1 },//256_265
			{ 450,41,1,1,-1 }, { 0,42,1,1,-1 },//266_275
			{ 0,43,1,1,-1 }, { 0,44,1,1,-1 },//276_285
			{ 350,21,2,1,-1 }, { 0,22,2,1,1 }, { 0,23,2,1,-1 },//_300
			{ 350,38,2,1,-1 }, { 0,39,2,1,-1 }, { 0,40,2,1,-1 },//301_318
			
			{ 100,64,40,1,-1 },
			
			{ 300,3,1,1,-1 },//319_325 _1_10
			{ 50,3,1,1,-1 },{ 200,13,2,1,-1 },{ 0,14,2,1,-1 },//_340
			{ 50,4,1,1,-1 },{ 50,4,1,1,-1 },
			{ 200,15,10,1,1 },//金蜂出场 _350
			
			{ 0,65,40,1,-1 },
			
			{ 400,17,1,1,-1 }, { 0,18,1,1,-1 }, { 0,19,1,1,-1 }, { 0,20,1,1,-1 },//351_370
			{ 200,48,2,1,1 }, { 100,49,2,1,1 },//371__380
			{ 400,46,2,1,-1 }, { 0,47,2,1,-1 }, { 0,48,2,1,-1 }, { 0,49,2,1,-1 },//381_400
			{ 400,30,1,1,-1 }, { 0,33,1,1,-1 }, { 0,31,1,1,-1 }, { 0,32,1,1,-1 },//_415
			{ 350,50,1,1,-1 }, { 0,51,1,1,-1 }, { 0,52,1,1,-1 },//416_430
			{ 350,53,2,1,-1 }, { 0,54,2,1,-1 }, { 0,55,2,1,-1 },//431_445
			
			{ 0,64,40,1,-1 },
			{ 0,65,40,1,-1 },
			
			{ 350,16,10,1,1 },//白龙出场 446_455
			{ 350,46,2,1,-1 }, { 0,47,2,1,-1 },//456_465
			{ 200,11,2,1,-1 }, { 0,12,2,1,1 },//466_480
			
			{ 0,64,40,1,-1 },
			
			{ 350,15,10,1,1 },//大金蜂出场 481_500
			{ 0,16,10,1,-1 },//大白龙出场 501_520
			
			{ 500,56,2,1,-1 }, { 0,59,2,1,-1 },//521_530
			
			{ 500,63,30,1,-1 } //闵亮出场 531_565
		},
		
		//RankPerRack_2_1
		new int[,] { 
			{ 120,11,3,1,1 }, { 0,12,3,1,-1 },//555_569
			{ 200,88,5,1,-1 },//攻击机 570_579
			{ 300,15,10,1,1 },//大金蜂出场 589_598
			{ 200,68,6,1,-1 }, { 0,69,6,1,-1 }, { 0,70,6,1,1 },//599_613
			{ 120,11,6,1,1 }, { 0,12,6,1,-1 },//614_628
			{ 300,90,3,3,-1 }, { 100,91,3,3,-1 },{ 200,93,3,3,-1 }, { 100,94,3,3,-1 },//629_658
			{ 400,48,6,1,-1 }, { 50,49,6,1,1 },//659_678
			{ 300,15,11,1,1 },//大金蜂二阶段出场 679_698
			{ 400,50,6,1,1 }, { 0,51,6,1,-1 }, { 0,52,6,1,-1 },//699_713
			{ 350,53,6,1,-1 }, { 0,54,6,1,-1 }, { 0,55,6,1,-1 },//714_728
			{ 400,45,3,4,-1 },//曲神 730
			
			{ 400,30,3,1,-1 }, { 0,33,3,1,-1 }, { 0,36,3,1,-1 }, { 0,37,3,1,-1 },//731_750
			{ 400,16,11,1,1 },//白龙ei 759-768
			{ 400,84,5,1,-1 },//769-778
			{ 400,30,3,1,-1 }, { 0,33,3,1,-1 }, { 0,31,3,1,-1 }, { 0,32,3,1,-1 },//779_798
			{ 400,41,3,1,-1 }, { 0,42,3,1,-1 }, { 0,43,3,1,-1 }, { 0,44,3,1,-1 },//799_818
			{ 400,46,2,1,-1 }, { 0,47,2,1,-1 }, { 0,48,2,1,-1 }, { 0,49,2,1,-1 },//819_838
			{ 400,11,6,1,1 }, { 0,12,6,1,-1 },//839_853
			{ 200,16,10,1,1 },//大白龙出场 854-873
			{ 400,69,3,1,-1 }, { 0,70,3,1,-1 }, { 0,71,3,1,1 },//874_888
			{ 400,61,2,3,-1 },//889-903
			{ 400,16,11,1,1 },//白龙要出现 904-913
			{ 200,90,3,3,-1 }, { 0,91,3,3,-1 },//914-933
			{ 400,84,5,1,-1 },//934-953
			{ 200,68,6,1,-1 }, { 0,69,6,1,-1 }, { 0,70,6,1,1 },//954-968
			{ 200,88,5,1,-1 },//969-978
			{ 300,38,3,1,-1 }, { 0,39,3,1,-1 }, { 0,40,3,1,-1 },//979-998
			{ 400,26,6,1,-1 }, { 0,27,6,1,-1 }, { 0,28,6,1,-1 }, { 0,29,6,1,-1 },//999-1018
			{ 500,15,11,1,1 },//大金蜂出场 1019-1038
			{ 300,93,3,3,-1 }, { 100,94,3,3,-1 },//1039-1048
			{ 200,84,5,1,-1 },//1049-1058
			{ 400,30,6,1,-1 }, { 0,33,6,1,-1 }, { 0,31,6,1,-1 }, { 0,32,6,1,-1 },//1059-1078
			{ 350,41,6,1,-1 }, { 0,42,6,1,-1 }, { 0,43,6,1,-1 }, { 0,44,6,1,-1 },//1079-1098
			{ 400,15,11,1,1 },//金蜂要出场 1099-1118
			{ 600,16,20,1,1 },//出白龙2号1119-1218
			{ 800,84,5,1,1 },//攻击机 1219-1318
			{ 300,62,2,3,-1 },//1319-1353
			{ 200,63,31,1,-1 }//闵亮 1354-1388
		},
		
		//RankPerRack_3_1
		new int[,] { 
			{ 120,15,4,1,1 }, { 0,16,4,1,1 },//3个金蜂3枪 397
			{ 300,92,1,3,-1 },//L蜂1个 409
			{ 300,88,5,1,-1 },//攻击机（单枪）419
			
			{ 300,69,3,1,-1 }, { 0,70,3,1,-1 }, { 0,71,3,1,1 },//人攻 		//440-454
			{ 400,86,15,1,1 },//感应神龙 460
			{ 200,93,3,3,-1 }, { 300,94,3,3,-1 }, { 500,91,3,3,-1 },//凌波微步 480
			{ 200,84,5,1,-1 },//攻击机  490
			{ 300,15,4,1,1 }, { 0,16,4,1,1 },//3金蜂 502
			{ 400,50,2,1,1 }, { 0,51,2,1,-1 }, { 0,52,2,1,-1 },//白龙2枪出 512-527
			{ 400,53,2,1,-1 }, { 0,54,2,1,-1 }, { 0,55,2,1,-1 },//白龙2枪出 528-543
			{ 400,87,15,1,1 }, { 400,85,5,1,-1 },//2个金蜂+金蜂攻击机 547
			{ 450,30,4,1,-1 }, { 0,33,4,1,-1 }, { 0,36,4,1,-1 }, { 0,37,4,1,-1 },//3机一起出 567-587
			{ 400,15,10,1,1 },//两个金蜂 597
			{ 300,90,3,3,-1 }, { 100,91,3,3,-1 }, { 100,93,3,3,-1 }, { 100,94,3,3,-1 },//绕圈子机 607-636
			{ 500,85,5,1,-1 },//双枪攻击机 646
			{ 400,84,5,1,-1 },//攻击机 655
			{ 400,11,4,1,1 }, { 0,12,4,1,-1 },//金蜂机枪 661-675
			{ 400,69,3,1,-1 }, { 0,70,3,1,-1 }, { 0,71,3,1,1 },//齐A机 676-690
			{ 300,88,5,1,-1 },//攻击机 700
			{ 30,84,5,1,-1 },//攻击机 710
			{ 400,16,10,1,1 },//两个白龙710-749
			{ 300,92,1,3,-1 }, //炸弹蜂 752
			{ 400,46,2,1,-1 }, { 0,47,2,1,-1 }, { 0,48,2,1,-1 }, { 0,49,2,1,-1 },//2白龙 753-772
			{ 500,84,5,1,-1 },//攻击机 782
			{ 0,88,5,1,-1 },//攻击机 797
			{ 400,30,4,1,-1 }, { 0,33,4,1,-1 }, { 0,31,4,1,-1 }, { 0,32,4,1,-1 },//机枪金蜂 802-821
			{ 500,41,4,1,-1 }, { 0,42,4,1,-1 }, { 0,43,4,1,-1 }, { 0,44,4,1,-1 },//机枪金蜂 822-841
			{ 500,46,2,1,-1 }, { 0,47,2,1,-1 }, { 0,48,2,1,-1 }, { 0,49,2,1,-1 },//齐A金蜂 842-861
			{ 500,48,2,1,-1 }, { 0,49,2,1,-1 },//炸弹金蜂 863
			{ 350,0,3,1,-1 }, { 50,1,3,1,-1 }, { 100,2,3,1,1 },//机枪 870-884
			{ 500,87,15,1,1 },//金蜂机枪加金蜂护主 897
			{ 500,86,15,1,1 },//金蜂全部扇形弹加金蜂护主 912
			{ 200,93,3,3,-1 },{ 400,94,3,3,-1 }, { 500,90,3,3,-1 }, { 100,91,3,3,-1 },//旧3_922-951
			{ 400,13,4,1,-1 }, { 0,14,4,1,1 },//金蜂扇形 959-978
			{ 400,48,2,1,1 }, { 100,49,2,1,-1 },//双炸弹 988
			{ 400,26,3,1,-1 }, { 0,27,3,1,-1 }, { 0,28,3,1,-1 }, { 0,29,3,1,-1 },//3大胆蜂 1008_1027
			{ 450,16,20,1,1 },//2大白龙加防御（红） 1037-1136
			{ 100,91,3,3,-1 },{ 300,93,3,3,-1 },{ 100,94,3,3,-1 },{ 100,90,3,3,-1 },//旧3 1137-1166
			{ 200,63,32,1,-1 }//闵亮 1167-1207
		},
		
		//RankPerRack_4_1
		new int[,] { 
			{ 120,11,7,1,-1 }, { 30,12,7,1,1 },//0-119 7白龙
			{ 200,79,45,1,-1 },
			
			//素白龙爆炸炸弹
			{ 200,11,4,1,-1 }, { 0,12,4,1,1 },//200-214 白龙
			{ 0,80,45,1,-1 },
			
			{ 400,46,7,1,-1 }, { 0,47,7,1,-1 }, { 0,48,7,1,-1 }, { 0,49,7,1,-1 },//215-234 白龙
			{ 400,13,7,1,-1 }, { 0,14,7,1,1 },//235- 白龙
			{ 300,82,45,1,-1 },
			
			//大炸弹蜂
			{ 400,9,1,3,-1 }, { 0,10,1,3,-1 },//240-369蜂
			{ 400,46,2,1,-1 }, { 0,47,2,1,-1 }, { 0,48,2,1,-1 }, { 0,49,2,1,-1 },
			{ 450,16,10,1,1 },
			{ 100,81,45,1,-1 },//595
			
			//素金蜂炸弹
			{ 450,15,10,1,1 },//600-614
			{ 400,79,45,1,-1 },
			
			//素白龙爆炸炸弹
			{ 300,56,7,1,-1 }, { 0,57,7,1,-1 }, { 0,58,7,1,-1 }, { 0,59,7,1,-1 },//615-634 白龙
			{ 400,13,4,1,1 }, { 0,14,4,1,1 },//635-654 白龙
			{ 450,15,20,1,1 },
			
			//通常白龙出场
			{ 600,13,7,1,-1 }, { 0,14,7,1,1 },//655-689 白龙
			{ 500,26,7,1,-1 }, { 0,27,7,1,-1 }, { 0,28,7,1,-1 }, { 0,29,7,1,1 },//690-724 白龙
			
			//通常白龙炸弹蜂出场
			{ 400,70,7,1,-1 }, { 10,69,7,1,-1 }, { 0,71,7,1,1 },//725-744 白龙
			{ 400,16,20,1,1 },//白龙2 750-849
			
			{ 200,93,3,3,-1 },{ 400,94,3,3,-1 }, { 500,90,3,3,-1 }, { 100,91,3,3,-1 },
			{ 200,11,3,1,-1 }, { 0,12,3,1,1 },//850-869
			
			{ 300,82,45,1,-1 },//素金蜂炸弹
			{ 550,46,2,1,-1 }, { 0,47,2,1,-1 },//870-879 白龙
			
			//通常白龙炸弹蜂支援机枪蜂出场
			{ 400,41,7,1,-1 }, { 0,42,7,1,-1 }, { 0,43,7,1,-1 }, { 0,44,7,1,-1 },//880-899 白龙
			{ 400,16,4,1,1 },{ 450,15,4,1,1 },//900-904白龙 905-909金蜂
			{ 500,7,7,2,-1 }, { 0,8,7,1,1 },//910-929白龙
			
			{ 0,81,45,1,-1 },//素白龙爆炸炸弹
			{ 400,13,7,1,-1 }, { 0,14,7,1,1 },//940-959白龙
			
			//通常白龙支援机枪蜂出场
			{ 300,5,7,1,-1 }, { 50,5,7,1,-1 },{ 50,5,7,1,-1 }, { 50,5,7,1,-1 },//960-979 白龙
			{ 450,50,2,1,-1 }, { 0,51,2,1,-1 }, { 0,52,2,1,-1 },//980-989 白龙
			{ 400,11,3,1,-1 }, { 0,12,3,1,1 },//1000-1019 白龙
			{ 350,9,7,3,-1 }, { 0,10,7,3,-1 },//1020-? 白龙
			{ 400,53,2,1,-1 }, { 0,54,2,1,-1 }, { 0,55,2,1,-1 },//? - 白龙
			{ 450,17,7,1,-1 }, { 0,18,7,1,-1 }, { 0,19,7,1,-1 }, { 0,20,7,1,-1 },//? - 白龙
			{ 450,21,7,1,-1 }, { 0,22,7,1,-1 }, { 0,23,7,1,-1 },//白龙 
			{ 350,24,2,1,-1 }, { 0,25,2,1,-1 },//
			{ 300,46,7,1,-1 }, { 0,47,7,1,-1 }, { 0,48,7,1,-1 }, { 0,49,7,1,-1 },//
			{ 450,26,2,1,-1 }, { 0,27,2,1,-1 }, { 0,28,2,1,-1 }, { 0,29,2,1,1 },//
			
			{ 450,45,7,4,-1 },//曲神
			
			{ 350,16,20,1,1 },//白龙没出现
			{ 500,15,20,1,1 },//金蜂没出现
			
			//素金蜂炸弹
			{ 500,79,45,1,-1 },
			
			//素白龙爆炸炸弹
			{ 200,11,4,1,-1 }, { 0,12,4,1,1 },//200-214 白龙
			{ 100,81,45,1,-1 },//595
			
			{ 200,60,33,1,-1 }//闵亮 1380
		},
		
		//2012-2-16
		new int[,] { 
			{ 120,11,7,1,-1 }, { 30,12,7,1,1 },//0-119 7白龙
			{ 200,79,45,1,-1 },//0-1199 素金蜂炸弹
			{ 150,11,4,1,-1 }, { 0,12,4,1,1 },//200-214 白龙
			{ 0,80,45,1,-1 },//0-1199 闯神关炸弹
			{ 450,46,7,1,-1 }, { 0,47,7,1,-1 }, { 0,48,7,1,-1 }, { 0,49,7,1,-1 },//215-234 白龙
			{ 400,13,7,1,-1 }, { 0,14,7,1,1 },//235- 白龙
			{ 300,82,45,1,-1 },//0-1199 闪电炸弹
			{ 400,9,1,3,-1 }, { 0,10,1,3,-1 },//240-369 无感蜂
			{ 400,46,2,1,-1 }, { 0,47,2,1,-1 }, { 0,48,2,1,-1 }, { 0,49,2,1,-1 },//450-969 双炸弹
			{ 450,16,10,1,1 },//1300-1500
			{ 100,81,45,1,-1 },//闪电神龙
			{ 450,15,10,1,1 },//1700-1900
			{ 400,79,45,1,-1 },//金色炸弹蜂
			{ 400,56,7,1,-1 }, { 0,57,7,1,-1 }, { 0,58,7,1,-1 }, { 0,59,7,1,-1 },//615-634 白龙
			{ 350,13,4,1,1 },{ 0,14,4,1,1 },//2300-2600 扇形金蜂
			{ 450,16,20,1,1 },//白龙
			{ 600,13,7,1,-1 }, { 0,14,7,1,1 },//2900-3000 白龙
			{ 500,26,7,1,-1 }, { 0,27,7,1,-1 }, { 0,28,7,1,-1 }, { 0,29,7,1,1 },//3400-3700 大胆白龙
			{ 400,70,7,1,-1 }, { 10,69,7,1,-1 }, { 0,71,7,1,1 },//4200-4500
			{ 400,15,20,1,1 },//3600-3800
			{ 200,93,3,3,-1 }, { 400,94,3,3,-1 }, { 500,90,3,3,-1 }, { 100,91,3,3,-1 },//旧3_922-951
			{ 200,11,3,1,-1 }, { 0,12,3,1,1 },//850-869 2000-2600
			{ 300,82,45,1,-1 },//0-1199 炸弹
			{ 550,46,2,1,-1 }, { 0,47,2,1,-1 },//2900-3000 白龙
			{ 400,41,7,1,-1 }, { 0,42,7,1,-1 }, { 0,43,7,1,-1 }, { 0,44,7,1,-1 },//3300-3400 震荡白龙
			{ 400,16,4,1,1 },{ 450,15,4,1,1 },//3800-3900
			{ 500,7,7,2,-1 }, { 0,8,7,1,1 },//4000-4200
			{ 0,81,45,1,-1 },//0-1199 素闪电
			{ 400,13,7,1,-1 }, { 0,14,7,1,1 },//4500-4800 出击金蜂
			{ 300,5,7,1,-1 }, { 50,5,7,1,-1 },{ 50,5,7,1,-1 }, { 50,5,7,1,-1 },//960-979 白龙
			{ 450,50,2,1,-1 }, { 0,51,2,1,-1 }, { 0,52,2,1,-1 },//4700-4900 白龙
			{ 400,11,3,1,-1 }, { 0,12,3,1,1 },//4900-5100 白龙
			{ 350,9,7,3,-1 }, { 0,10,7,3,-1 },//2600-3600 无感龙
			{ 400,53,2,1,-1 }, { 0,54,2,1,-1 }, { 0,55,2,1,-1 },//1050-1150 双特定
			{ 450,17,7,1,-1 }, { 0,18,7,1,-1 }, { 0,19,7,1,-1 }, { 0,20,7,1,-1 },//2800-3100 密集出动
			{ 450,21,7,1,-1 }, { 0,22,7,1,-1 }, { 0,23,7,1,-1 },//2500-2600 出击白龙
			{ 350,24,2,1,-1 }, { 0,25,2,1,-1 },//500-600 白龙
			{ 300,46,7,1,-1 }, { 0,47,7,1,-1 }, { 0,48,7,1,-1 }, { 0,49,7,1,-1 },//131000-14300双出
			{ 450,26,2,1,-1 }, { 0,27,2,1,-1 }, { 0,28,2,1,-1 }, { 0,29,2,1,1 },//3300-3600 巨型蜂
			{ 450,45,7,4,-1 },//通常白龙出场1150 - 1400
			{ 350,16,20,1,1 },//白龙没出现
			{ 550,15,20,1,1 },//金蜂没出现
			{ 500,79,45,1,-1 },//0-1199 素金蜂炸弹
			{ 200,11,4,1,-1 }, { 0,12,4,1,1 },//200-214 白龙
			{ 100,81,45,1,-1 },//0-1199 闯神关炸弹
			{ 200,60,34,1,-1 }//闵亮 1380
		},
		
		//初始-钝化
		new int[,] { 
			{ 120,30,4,1,-1 }, { 0,33,4,1,-1 }, { 0,36,4,1,-1 }, { 0,37,4,1,-1 },//651
			{ 350,68,8,1,-1 }, { 0,69,8,1,-1 }, { 0,70,8,1,1 },//0-1199 闯神关子弹 #32
			{ 0,73,46,1,-1 },//0-1199 素白银炸弹
			{ 300,66,8,1,-1 }, { 0,67,8,1,-1 }, { 0,68,8,1,1 },//700-800 闯神关 #43
			{ 300,69,3,1,-1 }, { 0,70,3,1,-1 }, { 0,71,3,1,1 },//800 白龙出击 #47
			{ 300,36,7,1,-1 }, { 0,37,7,1,-1 }, { 0,34,7,1,-1 }, { 0,35,7,1,1 },//800-1000 震荡神龙出击 #63
			{ 450,4,6,3,1 },//800 奔腾主机枪蜂出击 #70
			{ 100,97,45,1,-1 },{ 100,96,45,1,-1 },//0-1199高闪到1270上
			{ 400,15,13,1,1 },//1100 白银神龙出击 #83
			{ 400,93,3,3,-1 },{ 100,90,3,3,-1 },//800闪消火特 #87
			{ 200,97,45,1,-1 },{ 200,96,45,1,-1 },//0-1199高闪到1590左
			{ 300,16,13,1,1 },//1000 双闯神龙出击 #101
			{ 400,24,8,3,-1 }, { 0,25,8,3,-1 },//1200-1300 奔腾爆炸蜂 #107
			{ 350,30,8,1,-1 }, { 0,33,8,1,-1 }, { 0,31,8,1,-1 }, { 0,32,8,1,-1 },//1300-1470 闯神关子弹
			{ 500,68,8,1,-1 }, { 0,69,8,1,-1 }, { 0,70,8,1,1 },//1300-1500 闯神关子弹
			{ 350,15,12,1,1 },//1300-1500 双白银出击
			{ 350,50,7,1,-1 }, { 0,51,7,1,-1 }, { 0,52,7,1,-1 },//1500-1700
			{ 350,53,2,1,-1 }, { 0,54,2,1,-1 }, { 0,55,2,1,-1 },//1700-1900
			{ 100,96,45,1,-1 },{ 100,97,45,1,-1 },//1900
			{ 400,16,12,1,1 },//1000 双闯神龙出击 #101
			{ 450,5,8,1,-1 }, { 50,5,8,1,-1 }, { 50,5,8,1,-1 }, { 50,5,8,1,-1 },//2000-2050
			{ 450,69,3,1,-1 }, { 0,70,3,1,-1 }, { 0,71,3,1,1 },//800 白龙出击 #47
			{ 400,6,6,1,1 }, { 50,6,6,1,-1 }, { 50,6,6,1,-1 }, { 50,6,6,1,1 },//2350-2400
			{ 500,48,2,1,-1 }, { 100,49,2,1,-1 },//2500-2600
			{ 300,96,45,1,-1 },{ 100,97,45,1,-1 },//2800-3200
			{ 350,38,6,1,-1 }, { 0,39,6,1,-1 }, { 0,40,6,1,-1 },//3200-3400
			{ 350,0,7,1,-1 }, { 50,1,7,1,-1 },{ 100,2,7,1,-1 },
			{ 350,48,8,1,-1 }, { 0,49,8,1,-1 },//3500-3700
			{ 400,15,13,1,1 },//1100 白银神龙出击 #83
			{ 500,76,6,4,-1 },//3800-3900
			{ 350,30,8,1,-1 }, { 0,33,8,1,-1 }, { 0,31,8,1,-1 }, { 0,32,8,1,1 },//1300-1470 闯神关子弹
			{ 450,45,6,4,-1 },//4100-4200
			{ 100,97,45,1,-1 },{ 100,96,45,1,-1 },//2700-3000
			{ 300,56,8,1,-1 }, { 0,57,8,1,-1 }, { 0,58,8,1,1 }, { 0,59,8,1,-1 },//4200-4300
			{ 450,13,7,1,-1 }, { 0,14,7,1,-1 },
			{ 350,46,2,1,-1 }, { 0,47,2,1,-1 }, { 0,48,2,1,-1 }, { 0,49,2,1,-1 },//4400-4700
			{ 350,15,20,1,1 },//300-340第一大金蜂
			{ 200,48,8,1,-1 }, { 100,49,8,1,-1 },//4400-4600
			{ 500,26,6,1,-1 }, { 0,27,6,1,-1 }, { 0,28,6,1,-1 }, { 0,29,6,1,-1 },//4600-4800
			{ 450,36,8,1,-1 }, { 0,37,8,1,-1 }, { 0,34,8,1,1 }, { 0,35,8,1,-1 },//4700-4900
			{ 500,6,7,1,1 }, { 50,6,7,1,-1 }, { 50,6,7,1,-1 }, { 50,6,7,1,1 },//800-900
			{ 450,15,20,1,1 },//3900-4200
			{ 200,16,20,1,1 },//5000-6000
			{ 400,66,3,1,-1 }, { 0,67,3,1,-1 }, { 0,68,3,1,1 },//5200-5300
			{ 0,73,46,1,-1 },//0-1199 素白银炸弹
			{ 350,21,8,1,-1 }, { 0,22,8,1,-1 }, { 0,23,8,1,-1 },//5100-5900
			{ 100,97,45,1,-1 },//2800-3200
			{ 500,26,6,1,-1 }, { 0,27,6,1,-1 }, { 0,28,6,1,-1 }, { 0,29,6,1,-1 },//4600-4800
			{ 200,95,35,1,-1 }//闵亮 1380
		},
		
		// 2012-02-21-废弃
		new int[,] { 
			{ 120,68,8,1,-1 }, { 0,69,8,1,-1 }, { 0,70,8,1,1 },//0-119
			
			{ 200,64,45,1,1 },{ 200,65,45,1,1 },//0-1119
			{ 200,12,4,1,-1 }, { 0,11,4,1,-1 },//480-1000
			{ 350,30,3,1,-1 }, { 0,33,3,1,-1 }, { 0,36,3,1,-1 }, { 0,37,3,1,-1 },//1000-1030
			{ 450,66,2,1,-1 }, { 0,67,2,1,-1 }, { 0,68,2,1,1 },//1900-1930
			{ 450,76,3,4,-1 },//540-690
			{ 200,93,3,3,-1 }, { 100,94,3,3,-1 },//1050-1180
			{ 350,15,12,1,1 },//300-330
			{ 450,69,3,1,-1 }, { 0,70,3,1,-1 }, { 0,71,3,1,1 },//800-1000
			{ 400,45,2,4,-1 },//3100-3340
			{ 200,94,3,3,-1 },//3100
			{ 200,64,45,1,1 },{ 200,65,45,1,1 },//3100-1280
			{ 400,16,11,1,1 },//3100
			{ 400,15,11,1,1 },//3320
			{ 200,65,45,1,1 },//3950-4100
			{ 300,26,3,1,-1 }, { 0,27,3,1,-1 }, { 0,28,3,1,-1 }, { 0,29,3,1,-1 },//3600-3900
			{ 450,66,4,1,-1 }, { 0,67,4,1,-1 }, { 0,68,4,1,1 },//3750-3800
			{ 350,16,4,1,1 }, { 0,15,4,1,1 },//300-330
			{ 200,65,45,1,1 },//3900-4100
			{ 200,64,45,1,1 },//4100-4240
			{ 500,24,7,3,-1 }, { 0,25,7,3,-1 },//4100-2000 4500-4600
			{ 350,30,8,1,-1 }, { 0,33,8,1,-1 }, { 0,31,8,1,-1 }, { 0,32,8,1,-1 },//1000-1170
			{ 450,68,6,1,-1 }, { 0,69,6,1,-1 }, { 0,70,6,1,1 },//4200-4400
			{ 450,15,12,1,1 },//4000-4240
			{ 450,50,8,1,-1 }, { 0,51,8,1,-1 }, { 0,52,8,1,-1 },//4200-4400
			{ 200,12,4,1,-1 }, { 0,11,4,1,-1 },//480-1000
			{ 200,65,45,1,1 },{ 200,64,45,1,1 },//3100-?
			{ 450,53,2,1,-1 }, { 0,54,2,1,-1 }, { 0,55,2,1,-1 },//1050-1150
			{ 500,16,12,1,1 },//4000-4240
			{ 200,93,3,3,-1 },//3400-3420
			{ 200,15,13,1,1 },//3150-3300
			{ 200,64,45,1,1 },{ 200,65,45,1,1 },//3100-?
			{ 100,91,3,3,-1 },//4700-4740
			{ 100,91,3,3,-1 },//4750-4800
			{ 200,65,45,1,1 },//4240-4330
			{ 400,26,8,1,-1 }, { 0,27,8,1,-1 }, { 0,28,8,1,-1 }, { 0,29,8,1,-1 },//1300-1570
			{ 450,45,2,4,-1 },//4900-4970
			{ 200,16,20,1,-1 },//3300
			{ 100,91,7,3,-1 },//4400-4600
			{ 300,93,6,3,-1 },//4400
			{ 100,94,6,3,-1 },//4550
			{ 200,93,3,3,-1 },//1050-1180
			{ 100,94,3,3,-1 },//4750-4800
			{ 100,90,7,3,-1 },//4600-4800
			{ 500,15,13,1,-1 },//3300
			{ 500,16,13,1,-1 },//4400-4600
			{ 200,63,36,1,-1 }//闵亮 1380
		},
		
		//经典第一章
		new int[,] { 
			{ 120,11,1,1,-1 }, { 0,12,1,1,-1 },//2x
			{ 250,13,1,1,-1 }, { 0,14,1,1,-1 },//24
			{ 250,11,1,1,-1 }, { 0,12,1,1,-1 },//56
			{ 250,13,1,1,-1 }, { 0,14,1,1,-1 },//79
			{ 250,13,2,1,-1 }, { 0,14,2,1,-1 },//46
			{ 300,63,10,1,0 },//2秒锁定
			{ 250,11,2,1,-1 }, { 0,12,2,1,-1 },//24
			{ 350,13,10,1,-1 }, { 0,14,10,1,-1 },//68
			{ 250,11,2,1,-1 }, { 0,12,2,1,-1 },//24
			{ 250,13,1,1,-1 }, { 0,14,1,1,-1 },//46
			{ 350,13,10,1,-1 }, { 0,14,10,1,-1 },//68
			{ 250,11,1,1,-1 }, { 0,12,1,1,-1 },//24
			{ 300,11,1,1,-1 }, { 0,12,1,1,-1 },//2222222
			{ 100,13,10,1,-1 }, { 0,14,10,1,-1 },//21
			{ 20,13,1,1,-1 }, { 0,14,1,1,-1 },//2-5
			{ 30,63,10,1,-1 },//1秒锁定
			{ 40,24,2,1,-1 }, { 0,25,2,1,-1 },//2-6
			{ 30,47,2,1,-1 }, { 0,48,2,1,-1 },//2-10
			{ 20,46,1,1,-1 }, { 0,49,1,1,-1 },//2-9
			{ 500,102,9,10,-1 }, { 0,103,9,10,-1 }, { 0,104,9,10,-1 },//金蜂x10
			{ 1520,63,600,1,-1 }//大王
		},
		
		//The-Second-Chapter
		new int[,] { 
			{ 120,98,60,1,-1 },//H蜂20
			
			//扇形分三波
			{ 50,98,61,1,-1 },//20
			{ 50,98,62,1,-1 },//22
			{ 50,98,63,1,-1 },//22
			
			//直线分两波
			{ 50,99,64,1,-1 },//18
			{ 50,99,65,1,-1 },//18
		},
		
		//test
		new int[,] { 			
			{ 500,102,9,10,-1 }, { 0,103,9,10,-1 }, { 0,104,9,10,-1 },//金蜂x10
		}
	};
	/// <summary>
	/// Refreshes me on every Awake, so static callers reach the newest live instance. Only the
	/// first instance to get here reads the pack.
	/// </summary>
	void Awake() {
		me = this;
		if (isLoad) return;
		
		LoadDBPacks();
		
		isLoad = true;
	}
	/// <summary>
	/// Loads the tables without waiting for a scene object's Awake. It creates an instance with new
	/// if none has registered yet, then loads once under the same isLoad guard as Awake.
	/// </summary>
	public static void LoadAll() {
		if (me == null) {
			me = new Data();
		}
		
		if (isLoad) return;
		
		me.LoadDBPacks();
		
		isLoad = true;
	}
	//load enemy
	void LoadEnemy() {
		// Fixed capacity of 100 type slots; types 100 and above have no prefab, which is why
		// PrintEnemysLifeId compares the type against Length.
		enemys = new GameObject[100];
		for (int i=0; i<enemys.Length; i++) {
			// Resources.Load returns null for a path that does not exist, and the as cast gives
			// null for a non-GameObject asset, so gaps in the numbering leave null slots.
			enemys[i] = Resources.Load(FilePath.enemy+i) as GameObject;
		}
	}
	/// <summary>
	/// Walks every loaded enemy prefab and collects each Weapon in its hierarchy. It records weapon
	/// ids the first time they appear and, through the weapon table, each weapon's bullet type ids,
	/// while building a per-enemy summary string. Needs enemys filled by LoadEnemy and weapon
	/// filled from the pack.
	/// </summary>
	void PrintUsingEnemy() {
		string weaponIds = string.Empty;
		string bulletIds = string.Empty;
		
		string console = string.Empty;
		
		System.Collections.Generic.List<int> wids = new System.Collections.Generic.List<int>();
		System.Collections.Generic.List<int> bids = new System.Collections.Generic.List<int>();
		foreach (GameObject go in enemys) {
			// Unity's bool conversion treats null and destroyed objects alike as false, which
			// covers the empty prefab slots.
			if (!go) continue;
			Weapon[] ws = Tool.GetComponentsInChildrenToArray<Weapon>(go.transform);
			if (ws.Length > 0) {
				console += "|enemy"+go.name+";weapon:";
			}
			foreach (Weapon w in ws) {
				if (!w) continue;
				// List.Contains keeps each id once, in first-seen order; for example, weapons 3,
				// 5, 3 append |3|5 to weaponIds.
				if (!wids.Contains(w.weaponId)) {
					wids.Add(w.weaponId);
					weaponIds += "|"+w.weaponId;
				}
				
				console += ""+w.weaponId+",";
				
				// weaponId must be a valid index into weapon. A weapon whose bullet list was
				// stored as Null has btIds null and adds nothing further.
				int[] btIds = weapon[w.weaponId].bulletTypes;
				if (btIds == null) continue;
				
				console += ";bullet:";
				foreach (int bid in btIds) {
					if (!bids.Contains(bid)) {
						bids.Add(bid);
						bulletIds += "|"+bid;
					}
					
					console += ""+bid+",";
				}
			}
		}
	}
	
	//加载DBPack
	void LoadDBPacks() {
		// The pack must be open before any read. Every loader below pulls from the same reader in
		// sequence, so each must consume exactly its own fields for the next file to line up.
		Pack.LoadPack ();
		
		string fileName = string.Empty;
		try{
			// Files are handled in the order the pack lists them, so EnemyPath has to come before
			// EnemyTeam, whose path ids index path.
			for(int i=0;i<Pack.files.Length;i++){
				fileName = Pack.files[i];
				if (fileName == "AIMove") {
					LoadAIMove();
				} else if(fileName== "AIObject") {
					LoadAIObject();
				} else if(fileName== "AIRotation") {
					LoadAIRotate();
				} else if(fileName== "BulletGroup") {
					LoadBulletGroup();
				} else if(fileName== "BulletShoot") {
					LoadBulletShoot();
				} else if(fileName== "EnemyPath") {
					LoadEnemyPath();
				} else if(fileName== "EnemyTeam") {
					LoadEnemyTeam();
				} else if(fileName== "Weapon") {
					LoadWeapon();
				} else if(fileName== "Life") {
					LoadLife();
				} else if(fileName== "Plane") {
					LoadPlane();
				} else if(fileName== "PlaneWeapon") {
					LoadPlaneWeapon();
				} else {
					// Unrecognised file names are passed to Pack.Skip with their index instead of
					// being read here.
					Pack.Skip( i );
				}
			}
		}catch(Exception e){
			// An exception from any loader that has no try of its own ends the loop, so files
			// later in the list stay unloaded; fileName holds the file that was being read when it
			// failed.
			print ("error name = " + fileName + ", " + e.ToString ());
		} finally{
			// The pack is closed whether loading finished or failed.
			Pack.ClosePack();
		}
	}

	/// <summary>
	/// Reads a short record count, then fixed-order fields for each record; the array position
	/// becomes the id.
	/// </summary>
	void LoadAIMove() {
		int total = ReadShort();
	
		aiMove = new AIMove[total];
		for(int i=0; i<total; i++) {
			aiMove[i] = new AIMove();
			aiMove[i].id = i;
			// Integer math scales speed to 90 percent and truncates: 25 gives 225 / 10 = 22.
			aiMove[i].speed = ReadShort()*9/10;
			
			// One int packs two values when it is above 1000: the thousands give offSpeed and the
			// remainder gives speedMax, so 5030 gives 5 and 30. A value of 1000 or less is
			// offSpeed alone, with speedMax set to -1; 1000 itself falls into this branch.
			int offAndMax = ReadInt();
			if(offAndMax > 1000){
				aiMove[i].offSpeed = offAndMax/1000;
				aiMove[i].speedMax = offAndMax%1000;
			}else{
				aiMove[i].offSpeed = offAndMax;
				aiMove[i].speedMax = -1;
			}
			
			// Stored in hundredths, so 150 becomes 1.5, while -1 passes through unchanged.
			aiMove[i].time = GetValue(ReadShort() , 100f) ;
			// Byte flags are true only when they equal 1.
			aiMove[i].autoDisplay = GetValue(ReadByte() );
			aiMove[i].toTarget = GetValue(ReadByte() );
		}
	}
	
	/// <summary>
	/// Same layout as the other loaders: a count, then moveId, rotateId, a waitTime in hundredths
	/// and a target byte per record.
	/// </summary>
	void LoadAIObject() {
		int total = ReadShort();
	
		aiObj = new AIObject[total];
		for(int i=0; i<total; i++){
			aiObj[i] = new AIObject();
			aiObj[i].id = i;
			aiObj[i].moveId = ReadShort();
			aiObj[i].rotateId = ReadShort();
			aiObj[i].waitTime = GetValue(ReadShort() , 100f );
			aiObj[i].target = ReadByte();
		}
	}
	
	/// <summary>
	/// Only time is scaled by 100; angle and speed are kept as stored.
	/// </summary>
	void LoadAIRotate() {
		int total = ReadShort();
	
		aiRot = new AIRotation[total];
		for(int i=0; i<total; i++){
			aiRot[i] = new AIRotation();
			aiRot[i].id = i;
			aiRot[i].type = ReadByte() ;
			aiRot[i].angle = ReadShort();
			aiRot[i].time = GetValue(ReadShort() , 100f ) ;
			aiRot[i].speed = ReadShort();
		}
	}

	/// <summary>
	/// Records carry no id field, so the array position is the only identifier.
	/// </summary>
	void LoadBulletGroup() {
		int total = ReadShort();
	
		bulletGroup = new BulletGroup[total];
		for (int i=0; i<total; i++) {
			bulletGroup[i] = new BulletGroup();
			bulletGroup[i].num = ReadShort();
			bulletGroup[i].angleSpace = ReadShort();
			bulletGroup[i].waitTime = GetValue(ReadShort() , 100f) ;
			bulletGroup[i].anchor = ReadByte();
		}
	}

	/// <summary>
	/// Like bullet groups, these records take their identity from their array position, and only
	/// waitTime is scaled.
	/// </summary>
	void LoadBulletShoot() {
		int total = ReadShort();
	
		bulletShoot = new BulletShoot[total];
		for (int i=0; i<total; i++) {
			bulletShoot[i] = new BulletShoot();
			bulletShoot[i].totalCount = ReadShort();
			bulletShoot[i].angle = ReadShort();
			bulletShoot[i].waitTime = GetValue(ReadShort() , 100f ) ;
		}
	}

	/// <summary>
	/// The point list arrives as a text field parsed by GetEnemyPathsPoint; a Null string leaves
	/// point null.
	/// </summary>
	void LoadEnemyPath() {
		int total = ReadShort();
	
		path = new Path[ total ];
		for (int i=0; i<total; i++) {
			path[i] = new Path();
			path[i].id = i;
			path[i].moveType = ReadShort() ;
			path[i].speed = ReadShort() ;
			
			string str = ReadString();
			path[i].point = GetEnemyPathsPoint( str );
			path[i].waitTime = GetValue(ReadShort() , 100f ) ;
			path[i].isLoop = GetValue(ReadByte() );
			path[i].rotateType = ReadByte();
		}
	}

	/// <summary>
	/// Path ids are resolved to Path objects at once, so path must already be loaded; atkPaths
	/// stays as raw ids. space is in hundredths (50 gives 0.5), but unlike GetValue this division
	/// gives no special treatment to -1.
	/// </summary>
	void LoadEnemyTeam() {
		int total = ReadShort();
	
		enemyTeam = new EnemyTeam[ total ];
		for (int i=0; i<total; i++) {
			enemyTeam[i] = new EnemyTeam();
			enemyTeam[i].id = i ;
			enemyTeam[i].paths = GetEnemyTeamsPaths( ReadString() );
			enemyTeam[i].atkPaths = SplitToInt(ReadString(), ',') ;
			enemyTeam[i].space = ReadShort() / 100f ;
			enemyTeam[i].isLookPath = GetValue(ReadByte() );
		}
	}

	/// <summary>
	/// Reads from Pack directly instead of through the wrappers, with the same effect. Bullet type
	/// and bullet group lists are comma-separated, and Null gives a null array.
	/// </summary>
	void LoadWeapon() {
		int total = Pack.ReadShort();
	
		weapon = new Weapon[ total ];
		for (int i=0; i<total; i++) {
			weapon[i] = new Weapon();
			weapon[i].id = i;
			weapon[i].bulletTypes = SplitToInt( Pack.ReadString() , ',' );
			weapon[i].fillStyle = Pack.ReadByte();
			weapon[i].bulletShootType = Pack.ReadShort();
			weapon[i].bulletGroupTypes = SplitToInt( Pack.ReadString() , ',' );
		}
	}

	void LoadLife() {
		// Catches its own errors, so a bad Life file is logged without ending the LoadDBPacks
		// loop. Entries read before the failure stay in life; later slots remain null.
		try {
			int total = Pack.ReadShort();
		
			life = new Life[ total ];
			for (int i=0; i < total; i++) {
				life[ i ] = new Life();
				life[ i ].id = i ;
				// hpMax is stored as a comma-separated list of floats.
				life[ i ].hpMax = SplitToFloat(ReadString(), ',') ;
				life[ i ].hpGrow = ReadShort() ;
				life[ i ].atk = ReadShort() ;
				life[ i ].atkGrow = ReadShort() ;
				life[ i ].gold = ReadShort() ;
			}
			
		} catch (Exception e) {
			Debug.Log( "Data[LoadLife] >> "	 + e.ToString()  );
		}
	}

	/// <summary>
	/// Returns null instead of throwing when the table is missing or the id is at or past the end.
	/// A negative id still reaches the indexer and throws.
	/// </summary>
	public static Life GetLife(int lifeId) {
		if (life == null) {
			Debug.Log("Data[GetLife] >> life is null");
			return null;
		}
		
		if (lifeId >= life.Length) {
			Debug.Log("Data[GetLife] >> lifeId = " + lifeId);
			
			return null;
		}
		
		return life[ lifeId ];
	}

	//废弃-旧版
	void LoadPlane() {
		// Like LoadLife, catches its own exceptions, so a failure here leaves the planes read so
		// far and lets the pack loop go on.
		try {
			int total = Pack.ReadShort();
		
			planes = new Plane[ total ];
			for (int i=0; i < total; i++) {
				planes[ i ] = new Plane( i );
				Plane p = planes[ i ];
				
				p.AtkBasic = ReadShort() ;
				p.AtkGrow = ReadShort() ;
				
				p.DepBasic = ReadShort() ;
				p.DepGrow = ReadShort() ;
				
				p.HpBasic = ReadShort() ;
				p.HpGrow = ReadShort() ;
				
				p.UpgradePrices = SplitToInt(ReadString(), ',') ;
				
				// Weapon ids are assigned here rather than read: plane i owns ids i*WEAPON_MAX
				// through i*WEAPON_MAX+WEAPON_MAX-1, so plane 2's block starts at 2*WEAPON_MAX.
				p.WeaponIds = new int[ Plane.WEAPON_MAX ] ;
				for (int j=0; j<Plane.WEAPON_MAX; j++) {
					p.WeaponIds[ j ] = i * Plane.WEAPON_MAX + j ;
				}
				
				p.Print();
			}
			
		} catch (Exception e) {
			Debug.Log( "Data[LoadLife] >> "	 + e.ToString()  );
		}
	}
	
	void LoadPlaneWeapon() {
		try {
			int total = Pack.ReadShort();
		
			// Fills Plane's static pws table rather than a field of this class.
			Plane.pws = new Plane.Weapon[ total ];
			for (int i=0; i < total; i++) {
				Plane.pws[ i ] = new Plane.Weapon();
				
				Plane.pws[ i ].Id = i ;
				Plane.pws[ i ].Type = ReadShort() ;
				// The ratio is stored in hundredths: 150 gives 1.5.
				Plane.pws[ i ].AtkRatio = ReadShort() / 100f ;
				// Delay is not read from the pack: WT_TRAIL weapons get 0.5, and all other types
				// get Plane.Weapon.DELAY.
				if (Plane.pws[ i ].Type == Plane.WT_TRAIL) {
					Plane.pws[ i ].Delay = 0.5f ;
				} else {
					Plane.pws[ i ].Delay = Plane.Weapon.DELAY ;
				}
			}
			
		} catch (Exception e) {
			Debug.Log( "Data[LoadLife] >> "	 + e.ToString()  );
		}
	}

	//export DB file start------------------------------------
	void LoadAIObject(DataTable dt) {
		int aiObjLen = dt.Rows.Count;

		aiObj = new AIObject[aiObjLen];
		for(int i=0;i<aiObjLen;i++){
			
			object[] row=DB.ReadRow(dt, i);
			aiObj[i] = new AIObject();
			aiObj[i].id = i;
			aiObj[i].moveId = Convert.ToInt16( row[0] );
			aiObj[i].rotateId = Convert.ToInt16( row[1] );
			aiObj[i].waitTime = Convert.ToSingle( row[2] );
			aiObj[i].target = Convert.ToByte( row[3] );
		}
	}
	
	/// <summary>
	/// Sets only speed, offSpeed, time and autoDisplay. Speed is not cut to 90 percent here, and
	/// speedMax and toTarget are not assigned.
	/// </summary>
	void LoadAIMove(DataTable dt) {
		int aiMLen = dt.Rows.Count;

		aiMove = new AIMove[aiMLen];
		for(int i=0;i<aiMLen;i++){
			
			object[] row=DB.ReadRow(dt, i);
			aiMove[i] = new AIMove();
			aiMove[i].id = i;
			aiMove[i].speed = Convert.ToInt32( row[0] );
			aiMove[i].offSpeed = Convert.ToInt32( row[1] );
			aiMove[i].time = Convert.ToSingle( row[2] );
			aiMove[i].autoDisplay = Convert.ToBoolean( row[3] );
		}
	}
	
	void LoadAIRotate(DataTable dt) {
		int aiRLen = dt.Rows.Count;

		aiRot = new AIRotation[aiRLen];
		for(int i=0;i<aiRLen;i++){
			
			object[] row=DB.ReadRow(dt, i);
			aiRot[i] = new AIRotation();
			aiRot[i].id = i;
			aiRot[i].type = Convert.ToByte( row[0] );
			aiRot[i].angle = Convert.ToInt16( row[1] );
			aiRot[i].time = Convert.ToSingle( row[2] );
			aiRot[i].speed = Convert.ToInt16( row[3] );
		}
	}
	
	/// <summary>
	/// Reads columns 0 to 4 and column 6, leaving column 5 unread. This overload sets type, num and
	/// speed itself, where the pack version leaves type and num to GetEnemyTeam.
	/// </summary>
	void LoadEnemyTeam(DataTable dt) {
		int pLen = dt.Rows.Count;

		enemyTeam = new EnemyTeam[pLen];
		for(int i=0;i<pLen;i++){
			
			object[] row=DB.ReadRow(dt, i);
			enemyTeam[i] = new EnemyTeam();
			enemyTeam[i].id = i;
			enemyTeam[i].type = Convert.ToInt32(row[0] );
			enemyTeam[i].paths = GetEnemyTeamsPaths( row[1].ToString() );
			enemyTeam[i].space = Convert.ToInt32( row[2] ) ;
			enemyTeam[i].num = Convert.ToInt32( row[3] );
			enemyTeam[i].isLookPath = Convert.ToBoolean( row[4] );
			enemyTeam[i].speed = Convert.ToInt32( row[6] );
		}
	}
	
	void LoadBulletShoot(DataTable dt) {
		int len = dt.Rows.Count;

		bulletShoot = new BulletShoot[len];
		for(int i=0; i<len; i++){
			
			object[] row =DB.ReadRow(dt, i);
			bulletShoot[i] = new BulletShoot();
			bulletShoot[i].totalCount = Convert.ToInt16(row[0]);
			bulletShoot[i].angle = Convert.ToInt16(row[1]);
			// waitTime is converted as a short with no scaling.
			bulletShoot[i].waitTime = Convert.ToInt16(row[2]);
		}
	}
	
	void LoadBulletGroup(DataTable dt) {
		int len = dt.Rows.Count;

		bulletGroup = new BulletGroup[len];
		for(int i=0;i<len;i++){
			
			object[] row =DB.ReadRow(dt, i);
			bulletGroup[i] = new BulletGroup();
			bulletGroup[i].num = Convert.ToInt16(row[0]);
			bulletGroup[i].angleSpace = Convert.ToInt16(row[1]);
			bulletGroup[i].waitTime = Convert.ToInt16(row[2]);
			bulletGroup[i].anchor = Convert.ToByte(row[3]);
		}
	}
	
	/// <summary>
	/// Unlike the pack version, this overload does not assign weapon ids.
	/// </summary>
	void LoadWeapon(DataTable dt) {
		int len = dt.Rows.Count;

		weapon = new Weapon[len];
		for (int i=0; i<len; i++) {
			
			object[] row=DB.ReadRow(dt, i);
			weapon[i] = new Weapon();
			weapon[i].bulletTypes = SplitToInt(row[0].ToString(), ',');
			weapon[i].fillStyle = Convert.ToByte(row[1]);
			weapon[i].bulletShootType = Convert.ToInt32(row[2]);
			weapon[i].bulletGroupTypes = SplitToInt(row[3].ToString() , ',');
		}
	}
	
	///double split
	public int[] SplitToInt(string str , char key){
		// The literal text Null marks an absent list and returns null. Otherwise every piece must
		// parse: "3,7,12" gives [3,7,12], while an empty string or a trailing comma leaves an
		// empty piece, and Convert.ToInt32 throws FormatException on it.
		if(str == "Null"){
			return null;
		}
		
		string[] strArr = str.Split(new char[]{key});
		int[] intArr = new int[strArr.Length];
		for(int i=0; i<strArr.Length; i++) {
			intArr[i] = Convert.ToInt32(strArr[i]);
		}
		return intArr;
	}
	
	/// <summary>
	/// Follows the same rules as SplitToInt but parses floats: "100,150.5" gives [100, 150.5].
	/// </summary>
	public float[] SplitToFloat(string str , char key){
		if(str == "Null"){
			return null;
		}
		
		string[] strArr = str.Split(new char[]{key});
		float[] floatArr = new float[strArr.Length];
		for(int i=0; i<strArr.Length; i++) {
			floatArr[i] = Convert.ToSingle(strArr[i]);
		}
		return floatArr;
	}

	/// <summary>
	/// Each comma-separated token is one point. A bare number is a preset point id resolved by
	/// Path.GetPointerFromId, and an x*y pair gives coordinates for Path.GetPointer. So "4,1.5*2"
	/// yields GetPointerFromId(4), then GetPointer(1.5, 2). Any part after a second star is
	/// ignored.
	/// </summary>
	Vector3[] GetEnemyPathsPoint(string str) {
		Vector3[] point = null ;
		if(str == "Null"){
			return null;
		}
		
		tempStrings = str.Split(new char[]{','});
		int len = tempStrings.Length;
		point = new Vector3[len];
		for (int i=0; i<len; i++) {
			dotStrings = tempStrings[i].Split(new char[]{'*'});
			int dotLen = dotStrings.Length;
			if (dotLen == 1) {
				int codeId = Convert.ToInt32(dotStrings[0]);
				point[i] = Path.GetPointerFromId(codeId);
			} else {
				float x = Convert.ToSingle(dotStrings[0]);
				float y = Convert.ToSingle(dotStrings[1]);
				point[i] = Path.GetPointer(x, y);
			}
		}
		return point;
	}
	
	/// <summary>
	/// Maps each id to the shared Path object in path, so teams that name the same id hold the same
	/// instance. An id past path's end throws, which LoadDBPacks catches. The string must list ids,
	/// because Null makes ps null before its Length is read.
	/// </summary>
	Path[] GetEnemyTeamsPaths(string str){
		int[] ps = SplitToInt(str , ',');
		Path[] p = new Path[ps.Length];
		for(int i=0;i<ps.Length;i++){
			p[i] = path[ ps[i] ];
		}
		return p;
	}

	/// <summary>
	/// Builds a new list on every call from rankData[rankId]; rankId must index an existing table,
	/// and enemyTeam must already be loaded.
	/// </summary>
	public static System.Collections.Generic.List<EnemyTeam> GetEnemyTeam(int rankId) {
		System.Collections.Generic.List<EnemyTeam> etList = new System.Collections.Generic.List<EnemyTeam>();

		int[,] rd = rankData[rankId];
		float dTime = 0;
		int count = 0;
		// GetLength(0) is the number of rows in the table.
		for (int i=0; i < rd.GetLength(0); i++) {
			int teamId = rd[i, RD_TEAM];
			if (i >= rd.Length / RD_MAX) {
				print("Data[GetEnemyTeam] >> len = " + rd.Length + ", teamId = " + teamId);
				continue;
			}
			
			// teamId indexes enemyTeam directly, so every team id in the table must be below its
			// length.
			EnemyTeam et = new EnemyTeam( enemyTeam[teamId] );
			// Time accumulates: each row's gap, in hundredths, is added to the previous row's
			// time, so gaps 0, 120 and 10 give 0, 1.2 and 1.3. A zero gap gives a team the same
			// time as the row before it.
			dTime += rd[i, RD_TIME] / 100f;
			et.time = dTime;
			et.type = rd[i, RD_TYPE];
			et.num = rd[i, RD_NUM];
			et.dropItem = rd[i, RD_DROP];
			etList.Add(et);
			count += et.num;
		}
		
		return etList;
	}
	
	/// <summary>
	/// Loads the prefabs first, then counts how many teams in the list share each life id. It
	/// indexes enemys by team type; a type with no prefab there is not counted.
	/// </summary>
	public static void PrintEnemysLifeId(System.Collections.Generic.List<EnemyTeam> etList) {
		me.LoadEnemy();
		
		System.Collections.Generic.Dictionary<int, int> lifeIdDic = new System.Collections.Generic.Dictionary<int, int>();
		foreach (EnemyTeam et in etList) {
			if (et.type >= enemys.Length || !enemys[et.type]) continue;
			Enemy enemy = enemys[et.type].GetComponent<Enemy>();
			int lifeId = enemy.lifeId;
			
			// Counts teams, not enemies: a team whose num is 10 still adds 1 to its life id.
			if (lifeIdDic.ContainsKey(lifeId)) {
				lifeIdDic[lifeId]++;
			} else {
				lifeIdDic.Add(lifeId, 1);
			}
		}
		foreach (System.Collections.Generic.KeyValuePair<int, int> kvpLifeId in lifeIdDic) {
			Debug.Log("Life Id = " + kvpLifeId.Key + ", count = " + kvpLifeId.Value);
		}
	}
	
	/// <summary>
	/// Thin wrappers over Pack's reader. Each call takes the next value, so the loaders must read
	/// fields in exactly the stored order.
	/// </summary>
	byte ReadByte() {
		return Pack.ReadByte();
	}
	
	short ReadShort() {
		return Pack.ReadShort();
	}
	
	int ReadInt() {
		return Pack.ReadInt();
	}
	
	string ReadString() {
		return Pack.ReadString();
	}
	
	/// <summary>
	/// Gets the value.
	/// </summary>
	/// <returns>The value.</returns>
	/// <param name="v">value data.</param>
	/// <param name="r">reduce rate.</param>
	float GetValue(int v, float r) {
		// Keeps -1 as -1 so the marker survives scaling; any other value is divided, so v 250 with
		// r 100 gives 2.5, and v -2 gives -0.02.
		return v == -1 ? -1 : v / r ;
	}
	
	/// <summary>
	/// Only exactly 1 counts as true; 0, 2 or 255 all read false.
	/// </summary>
	bool GetValue(int v) {
		return v == TRUE ;
	}
}
