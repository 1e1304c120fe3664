/*
 * Describes one team of enemies: its paths, which of them are attack paths, its speed, start time,
 * spacing, size and item drop. EnemyRunner uses the timing members to spawn members, while Enemy
 * reads the paths and drop. The copy constructor shares the path arrays and restarts createIndex
 * at 0.
 */
using UnityEngine;

public class EnemyTeam {
	public int id;

	public Path[] paths;

	public int[] atkPaths;

	public float space;

	public bool isLookPath;

	public bool isRotation;

	public int speed;

	public float time;

	public int type;

	public int num;

	public int dropItem;

	private static int[] dropUpgrader = {
		5,
		20,
		35,
		50,
		65,
		80
	};
	
	private static int[] dropCapsule = {
		30,
		65,
	};
	
	private int createIndex;

	public int CreateIndex
	{
		get 
		{
			return createIndex;
		}
		set
		{
			createIndex = value;
		}
	}

	public EnemyTeam()
	{
	}

	public EnemyTeam(EnemyTeam enemyTeam)
	{
		this.id = enemyTeam.id;
		this.type = enemyTeam.type;
		this.paths = enemyTeam.paths;
		this.atkPaths = enemyTeam.atkPaths;
		this.space = enemyTeam.space;
		this.num = enemyTeam.num;
		this.isLookPath = enemyTeam.isLookPath;
		this.isRotation = enemyTeam.isRotation;
		this.time = enemyTeam.time;
		this.createIndex = 0;
	}

	public bool IsWaitingAttack()
	{
		return atkPaths == null;
	}

	public bool IsAttackPath(int pathId)
	{
		if(IsWaitingAttack())
		{
			return false;
		}
		
		int id = paths[pathId].id;
		
		foreach(int temp in atkPaths)
		{
			if(temp == id)
			{
				return true;
			}
		}
		
		return false;
	}

	public float GetWaitTime(int pathId)
	{
		return paths[pathId].waitTime;
	}

	/// <summary>
	/// A team speed above zero overrides each path's own speed.
	/// </summary>
	public int GetSpeed(int pathId)
	{
		if(speed > 0)
		{
			return speed;
		}

		return paths[pathId].speed;
	}

	public bool IsCreateFinished()
	{
		return createIndex >= num;
	}

	public bool IsTimeToRun(float gameTime)
	{
		return gameTime >= time;
	}

	/// <summary>
	/// Member n is due at time + n * space. For example, time 10 and space 0.5 put the third
	/// member, n = 2, at 11.
	/// </summary>
	public bool IsTimeToNext(float gameTime)
	{
		return gameTime >= time + createIndex * space;
	}

	/// <summary>
	/// No paths, or a pathId past the last path, ends the movement.
	/// </summary>
	public bool IsMoveEnd(int pathId)
	{
		if(paths == null)
		{
			return true;
		}

		if(pathId >= paths.Length)
		{
			return true;
		}

		return false;
	}

	public bool IsLastPath(int pathId)
	{
		if(paths == null)
		{
			return true;
		}

		return pathId == paths.Length;
	}

	/// <summary>
	/// Lists are checked in order, so wave 65, which is in both lists, drops an upgrader. 255 means
	/// no drop.
	/// </summary>
	internal byte GetDropType(int wave)
	{
		if(IsDrop(dropUpgrader, wave))
		{
			return Item.UPGRADER;
		}

		if(IsDrop(dropCapsule, wave))
		{
			return Item.CAPSULE;
		}

		return 255;
	}

	internal bool IsDrop(int[] dropWave, float wave)
	{
		foreach(int num in dropWave)
		{
			if(wave == num)
			{
				return true;
			}
		}

		return false;
	}

	internal bool IsDrop()
	{
		return dropItem != -1;
	}
}
