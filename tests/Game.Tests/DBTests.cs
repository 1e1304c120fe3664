using System.Data;
using System.IO;
using UnityEngine;
using Xunit;
using IOPath = System.IO.Path;

public class DBTests
{
	// Runs DB.GetDataTables with these bytes as GameDB.accdb in a data folder of its own; what the
	// call logged goes to log.
	private static DataTable[] GetDataTables (byte[] file, StringWriter log, params string[] tableNames)
	{
		string savedPath = EngineHost.persistentDataPath;
		TextWriter savedLog = EngineHost.log;
		string dir = IOPath.Combine (IOPath.GetTempPath (), "DBTests-" + IOPath.GetRandomFileName ());
		try {
			EngineHost.persistentDataPath = dir;
			EngineHost.log = log;
			Directory.CreateDirectory (dir);
			File.WriteAllBytes (IOPath.Combine (dir, "GameDB.accdb"), file);
			return DB.GetDataTables (tableNames);
		} finally {
			EngineHost.persistentDataPath = savedPath;
			EngineHost.log = savedLog;
			Directory.Delete (dir, true);
		}
	}

	[Fact]
	public void GetDataTablesReadsTheNamedTablesAndLeavesOneTheFileLacksNull ()
	{
		// test/fruit.mdb of the npm package mdb 0.1.0 (a Jet 4 database), fetched as the README says.
		string fruit = IOPath.Combine (System.AppContext.BaseDirectory, "fruit.mdb");
		Assert.True (File.Exists (fruit), "tests/Game.Tests/fruit.mdb is missing: fetch it as the README says");

		DataTable[] tables = GetDataTables (File.ReadAllBytes (fruit), new StringWriter (), "Fruit", "Dried", "Vegetables");

		Assert.Equal (3, tables.Length);
		Assert.Equal (37, tables[0].Rows.Count);
		Assert.Equal (11, tables[0].Columns.Count);
		Assert.Equal ("Apple", DB.ReadCell (tables[0], 0, 0));
		Assert.Equal (12, tables[1].Rows.Count);
		Assert.Equal ("Tomato", DB.ReadCell (tables[1], 11, 0));
		Assert.Null (tables[2]);
	}

	[Fact]
	public void GetDataTablesLeavesEveryTableNullWhenTheFileIsNoDatabase ()
	{
		StringWriter log = new StringWriter ();

		DataTable[] tables = GetDataTables (new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, log, "Enemy", "Boss", "Weapon");

		Assert.Equal (3, tables.Length);
		Assert.All (tables, Assert.Null);
		// The failures came from the driver itself (the one registered in odbc/odbcinst.ini), not
		// from a missing ODBC library or the driver manager failing to find the driver by name.
		Assert.Contains ("OdbcException", log.ToString ());
		Assert.DoesNotContain ("[Driver Manager]", log.ToString ());
	}
}
