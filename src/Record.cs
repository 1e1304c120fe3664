/*
 * Persists progress in PlayerPrefs. Integer constants become numeric keys such as "0" for money,
 * Keys names become keys such as "SkillNum", and bool arrays use "name|index". Save copies the
 * static game state out and Load copies it back, and each then saves or builds the Rank objects.
 */
using System;
using UnityEngine;

public class Record
{public enum Keys{Challenge_Unlock,
				  WingPlane_Unlock,
				  Rank0_Played,
				  Rank1_Played,
				  SkillNum,
				  ShieldNum,
				  OpenBossModeTip
		  		 };
 public const int money		= 0;
 private const int UseFlyer		= 1;
 const int gameRank		= 2; //最近玩的关卡
 const int unlockRank	= 3; //当前开启关卡
 const int openMusic	= 5;
 const int openSound	= 6;
 const int skill		= 7;
 //所有游戏的配置都存在这里
 	//玩家
 	const int passRank		= 8;
 	//游戏奖惩
 	const int highScores	= 100;
 	 const int sendCount	= 110;
 	 const int planeUnlock	= 120;
 static bool firstLoad = false;
 /// <summary>
 /// Loads only on the first call; later calls keep the in-memory state.
 /// </summary>
 internal static void FirstLoad()
 {if(!firstLoad)
	 {Load();
	  firstLoad = true;
	 }
 }
 internal static void Save()
 {
  Write(money,		MainScript	.money);
  Write(gameRank,	MainScript	.gameRank);
  
  Write(Keys.SkillNum,		Player.skillNum);
  Write(Keys.ShieldNum,		Player.shieldNum);
  Write(passRank,		MainScript.passRank);
  for(int i = 0; i < MainScript.highScores.Length; i++)
  {Write(highScores + i,	MainScript.highScores[i]);}

  for(int i = 0; i < MainScript.planeUnlock.Length; i++)
  {Write(planeUnlock + i,	MainScript.planeUnlock[i]);}

  SaveWingPlaneUnlock();
  SaveRanks();
 }
 private static void SaveRanks()
 {for(int i = 0; i<MainScript.ranks.Length; i++){if(MainScript.ranks[i] != null)	{MainScript.ranks[i].Save();}}
 }
 internal static void Load()
 {
  MainScript.money		= ReadInt(money);
  // A missing key reads as 0 for money and gameRank, while the other values keep their current
  // defaults when absent.
  MainScript.gameRank	= ReadInt(gameRank);
  
  Read(Keys.SkillNum,		ref Player.skillNum, Player.skillNum);
  Read(Keys.ShieldNum,		ref Player.shieldNum, Player.shieldNum);
  MainScript.passRank	= ReadInt(passRank,			MainScript	.passRank);
  for(int i = 0; i < MainScript.highScores.Length; i++)
  {MainScript.highScores[i]	= ReadInt(highScores + i,	0);}

  for(int i = 0; i < MainScript.planeUnlock.Length; i++)
  {MainScript.planeUnlock[i]= ReadInt(planeUnlock + i,	MainScript.planeUnlock[i]);}

  ReadWingPlaneUnlock();
  LoadRanks();
 }
 private static void LoadRanks()
 {for(int i = 0; i < MainScript.ranks.Length; i++)
	 {if(MainScript.ranks[i] == null){MainScript.ranks[i] = (i == 0 ? new Rank(i, true) : new Rank(i));}}
 }
 internal static void SaveWingPlaneUnlock()
 {WriteBoolArray(Keys.WingPlane_Unlock,	WingPlane.UNLOCKS);
 }
 internal static void ReadWingPlaneUnlock()
 {ReadBoolArray(Keys.WingPlane_Unlock,	WingPlane.UNLOCKS);
 }
 internal static void Clear()
 {PlayerPrefs.DeleteAll();
 }
 public static void Write (int key, int val){PlayerPrefs.SetInt	(key + "",			     val );}
 public static void Write (Keys key, int val){PlayerPrefs.SetInt(key + "",			     val );}
 public static void Write (Keys key, bool val){PlayerPrefs.SetString(key + "",			     val +"");}
 public static void WriteBoolArray(Keys key, bool[] bools)
 {for(int i = 0; i < bools.Length;i++)
	 {PlayerPrefs.SetString(key + "|" + i,			     bools[i] +"");}
 }
 
 public static int ReadInt(int key)		{return PlayerPrefs.GetInt (key + ""				);}
 public static int ReadInt (int key, int def){return PlayerPrefs.GetInt(key + "", def);}
 
 public static void Read(Keys key, ref int source,	int def)	{source =			   PlayerPrefs.GetInt(key + "",			 			     def );}
 public static void Read(Keys key, ref bool source,	bool def)	{source = 		Convert.ToBoolean(PlayerPrefs.GetString(key + "",	def +""));}
 public static void ReadBoolArray(Keys key, bool[] bools)
 {for(int i = 0; i < bools.Length;i++)
	 {bools[i]	= Convert.ToBoolean(PlayerPrefs.GetString(key + "|" + i, bools[i] +""));}
 }
}
