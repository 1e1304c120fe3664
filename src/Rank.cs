/*
 * Holds one level's unlock and played flags, stored in PlayerPrefs under "Rank|id|Unlock" and
 * "Rank|id|IsPlayed" as "True"/"False" strings. It also holds per-run counters that Restart
 * zeroes. GetResult scores a run against the per-rank targets.
 */
using System;
using UnityEngine;

public class Rank
{private int		id;
 private bool		unlock;
 private bool		isPlayed;
 private bool		isDamage;
 private bool		isFinished;
 private int		killCount;
 private int		gold;
 private int		score;

 /// <summary>
 /// The setter writes to PlayerPrefs at once. The constructor taking an unlock value keeps it only
 /// in memory until Save.
 /// </summary>
 public bool		Unlock		{get{return unlock;}		set{unlock		= value;PlayerPrefs.SetString("Rank|" + id + "|Unlock"	, unlock	+ "");}}
 /// <summary>
 /// The getter reads PlayerPrefs each time, not the isPlayed field.
 /// </summary>
 public bool		IsPlayed	{get{return Convert.ToBoolean(PlayerPrefs.GetString("Rank|" + id + "|IsPlayed"	, false		+ ""));}
							  set{isPlayed	 = value;
								  Debug.Log("ranid = " + id + ", IsPlayed = " + isPlayed);
								  PlayerPrefs.SetString("Rank|" + id + "|IsPlayed"	, value		+ "");}}
 public int			Score		{get{return score;}		set{score		= value;}}
 public bool		IsFinished	{get{return isFinished;}set{isFinished	= value;}}
 public bool		IsDamage	{get{return isDamage;}	set{isDamage	= value;}}
 public int			KillCount	{get{return killCount;}	set{killCount	= value;}}
 public int			GoldCount	{get{return gold;}		set{gold		= value;}}
 public void	Restart(){score = gold = killCount =0; isDamage = isFinished = false;}
 
 public const		byte	RANKMAX		= 9;
 public const		byte	STORY_RANKMAX	= 7;//plus speical bracket rank 1
 public const		byte	TEACH_RANK		= 7;
 /*
  * 按照1.0的关卡顺序
  * 0，1为外星沙漠
  * 2，3为机械山寨
  * 4，5为外空轨道
  * 6，  为清剿
  * 7，  为固若金汤保卫战
  * 8，  为boss战难度测试
  */
 public const		string  key			= "Rank";
 //奖励判定
 static		int[ ]	TARGET_SCORE = new int[RANKMAX]{100, 100, 100, 100, 100, 100, 100, 100, 100};
 static		int[ ]	TARGET_KILL	 = new int[RANKMAX]{100, 100, 100, 100, 100, 100, 100, 100, 100};
 /// <summary>
 /// Only ranks 0 to 6 have a power requirement; MainScript.CheckPower skips higher ranks.
 /// </summary>
 internal	static	int[ ]	POWER		 = new int[ ]{0, 0, 0, 670, 670, 670, 670};
 private Rank(){}
 public Rank(int id)	{this.id	= id;
						 unlock   = Convert.ToBoolean(PlayerPrefs.GetString("Rank|" + id + "|Unlock"		, false		+ ""));
						 isPlayed = Convert.ToBoolean(PlayerPrefs.GetString("Rank|" + id + "|IsPlayed"		, false		+ ""));
						}
 public Rank(int id, bool unlock)
						{this.id	= id;
						 this.unlock = unlock;
						 isPlayed = Convert.ToBoolean(PlayerPrefs.GetString("Rank|" + id + "|IsPlayed"		, false		+ ""));
						}
 /// <summary>
 /// Counts met goals, from 0 to 4: finished, no damage, kills at least TARGET_KILL[id] and gold at
 /// least TARGET_SCORE[id]. Example: a finished run with damage, 120 kills and 50 gold scores 2.
 /// </summary>
 public int GetResult(){int count = 0;
						if(isFinished)		{count++;}
						if(!isDamage)		{count++;}
						if(killCount >= TARGET_KILL [id])	{count++;}
						if(gold      >= TARGET_SCORE[id])	{count++;}
						return count;
 }
 public void Save()
 {PlayerPrefs.SetString(key + "|" + id + "|Unlock", unlock + "");
 }
}
