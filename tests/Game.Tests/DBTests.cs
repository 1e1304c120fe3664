using System.Data;
using System.IO;
using UnityEngine;
using Xunit;
using IOPath = System.IO.Path;

public class DBTests
{
	[Fact]
	public void GetDataTablesLeavesEveryTableNullWhenTheFileIsNoDatabase ()
	{
		string savedPath = EngineHost.persistentDataPath;
		TextWriter savedLog = EngineHost.log;
		StringWriter log = new StringWriter ();
		string dir = IOPath.Combine (IOPath.GetTempPath (), "DBTests-" + IOPath.GetRandomFileName ());
		try {
			EngineHost.persistentDataPath = dir;
			EngineHost.log = log;
			Directory.CreateDirectory (dir);
			File.WriteAllBytes (IOPath.Combine (dir, "GameDB.accdb"), new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 });

			DataTable[] tables = DB.GetDataTables (new string[] { "Enemy", "Boss", "Weapon" });

			Assert.Equal (3, tables.Length);
			Assert.All (tables, Assert.Null);
			// The failures came from the driver itself (the one registered in odbc/odbcinst.ini), not
			// from a missing ODBC library or the driver manager failing to find the driver by name.
			Assert.Contains ("OdbcException", log.ToString ());
			Assert.DoesNotContain ("[Driver Manager]", log.ToString ());
		} finally {
			EngineHost.persistentDataPath = savedPath;
			EngineHost.log = savedLog;
			Directory.Delete (dir, true);
		}
	}
}
