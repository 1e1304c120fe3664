/*
 * Checks data loading end to end. One test lets a full run load the shipped pack, then counts the
 * rows each static table holds. The other points the engine's folders at a pack whose head is
 * wrong and checks that LoadAll logs a format error and leaves the tables null.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class DataTests
{
	[Fact]
	public void TheShippedPackLoadsEveryTableWithTheRowsItHolds ()
	{
		Start run = Start.Run (Start.NewDataFolder (), "wait 12");
		Assert.DoesNotContain ("error name", run.log);
		Assert.Equal (new string[] { "AIMove", "AIObject", "AIRotation", "BulletGroup", "BulletShoot", "EnemyPath", "EnemyTeam", "Weapon", "Life", "Plane", "PlaneWeapon" },
			(string[])run.Static ("Pack", "files"));
		foreach (string table in new string[] { "aiMove", "aiObj", "aiRot", "bulletGroup", "bulletShoot", "weapon" }) {
			Assert.Equal (10, ((Array)run.Static ("Data", table)).Length);
		}
		Assert.Equal (84, ((Array)run.Static ("Data", "path")).Length);
		Assert.Equal (105, ((Array)run.Static ("Data", "enemyTeam")).Length);
		Assert.Equal (601, ((Array)run.Static ("Data", "life")).Length);
		Assert.Equal (9, ((Array)run.Static ("Plane", "pws")).Length);
	}

	[Fact]
	public void APackWithAWrongHeadIsRefused ()
	{
		string apk = Start.NewDataFolder (), saved = Start.NewDataFolder ();
		Directory.CreateDirectory (System.IO.Path.Combine (apk, "assets"));
		File.WriteAllBytes (System.IO.Path.Combine (apk, "assets", "db.pak"), new byte[] { 0, (byte)'B', 0, 0 });
		// The engine's folders and log are static and shared by every test, so they are saved here
		// and restored in the finally block even if LoadAll throws, which keeps later tests off
		// the broken pack.
		string dataPath = EngineHost.dataPath, persistent = EngineHost.persistentDataPath;
		TextWriter log = EngineHost.log;
		StringWriter output = new StringWriter ();
		try {
			EngineHost.dataPath = apk;
			EngineHost.persistentDataPath = saved;
			EngineHost.log = output;
			Data.LoadAll ();
		} finally {
			EngineHost.dataPath = dataPath;
			EngineHost.persistentDataPath = persistent;
			EngineHost.log = log;
		}
		Assert.Contains ("file format error", output.ToString ());
		Assert.Null (Data.aiMove);
		Assert.Null (Data.enemyTeam);
	}
}
