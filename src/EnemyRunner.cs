/*
 * Spawns enemy teams over time from one static list. Run walks the teams in list order and stops
 * at the first one whose start time has not come, so later teams wait for it. It drops finished
 * teams and creates the next member when it is due. Boss-type teams wait for an empty field and a
 * finished warning. The clock pauses during boss wars. An empty list ends the rank.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyRunner {
	[System.NonSerialized]
	private static float runtime = 0;

	public static float Runtime 
	{
		get 
		{
			return runtime;
		}
	}
	
	private static List<EnemyTeam> allRunners = new List<EnemyTeam>();

	public static bool HasRunner()
	{
		return allRunners.Count > 0;
	}

	public static void SetRunners(List<EnemyTeam> enemyRunners)
	{
		runtime = 0;
		allRunners = enemyRunners;
	}

	/// <summary>
	/// Types 30 to 39, 60 and 600 spawn only after every enemy is gone and a full warning has been
	/// shown; other teams wait while a warning is up.
	/// </summary>
	public static void Run()
	{
		for(int i = 0;i < allRunners.Count;i ++)
		{
			EnemyTeam enemyTeam = allRunners[i];
			
			if(!enemyTeam.IsTimeToRun(runtime))
			{
				break;
			}
			
			if(enemyTeam.IsCreateFinished())
			{
				allRunners.Remove(enemyTeam);
				i --;
				continue;
			}
			
			if(!enemyTeam.IsTimeToNext(runtime))
			{
				continue;
			}
			
			if(enemyTeam.type >= 30 && enemyTeam.type < 40 || enemyTeam.type == 60 || enemyTeam.type == 600)
			{
				if(MainScript.me.HasActiveEnemy())
				{
					return;
				}
				
				if(!UI.IsWarning())
				{
					UI.SetWarning();
					return;
				}
				
				if(UI.IsWaringEnd())
				{
					UI.SetWaringEnd();
				}
				else 
				{
					return;
				}
			}
			else if(UI.IsWarning())
			{
				return;
			}

			MainScript.CreateEnemys(enemyTeam);
		}

		if(!MainScript.me.isBossWar)
		{
			runtime += Time.deltaTime;
		}

		if(allRunners.Count <= 0)
		{
			MainScript.CheckRankEnd();
		}
	}

	public static void Free()
	{
		allRunners.Clear();
		runtime = 0;
	}
}
