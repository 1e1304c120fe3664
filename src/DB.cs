/*
 * Loads whole tables from an Access database file in the app's persistent data folder into
 * DataTables, then reads cells or rows from them and logs them. GetDataTables first makes sure the
 * file exists there by copying it from the packaged assets, then runs one select-all per requested
 * name over a single ODBC connection that it opens and closes for each table. The read helpers
 * work on a table that GetDataTables has already returned.
 */
using UnityEngine;
using System.Data;
using System.Data.Odbc;

public class DB {
	
	const string dbName = "GameDB.accdb";
	
	private static string GetPath(){
        return Application.persistentDataPath + "/";
    }
     
    private static OdbcConnection GetAccessConnection(string path){
        string connectionString = "Driver={Microsoft Access Driver (*.mdb, *.accdb)};DBQ="+ path;
		return new OdbcConnection(connectionString);
    }
	
    /// <summary>
    /// Copies the database only when it is missing, so an existing copy in the persistent folder is
    /// never overwritten. The source is read through a jar:file URL into the app's assets, and the
    /// loop spins until the download is done before the bytes are written.
    /// </summary>
    private static void FixedDB(string appDBPath, string appDBPathName)
	{
		if (!System.IO.File.Exists (appDBPath + appDBPathName)) {
			Debug.Log("!File.Exists");
			//this is the full path to your configuration file that's included with you application
			string oriDBPath = "jar:file://" + Application.dataPath + "!/assets/" + appDBPathName;
			//then save to Application.persistentDataPath	        
			WWW loadDB = new WWW(oriDBPath);
			while (!loadDB.isDone) { }
			Debug.Log("WriteAllBytes | " + loadDB.size + " | " + Application.dataPath);//不知道为啥，这个LOG调用了,最后面两行mdb才能实例化出来
			System.IO.File.WriteAllBytes(appDBPath + appDBPathName, loadDB.bytes);
		}
	}

	/// <summary>
	/// Wraps the name in brackets and doubles any closing bracket, so a]b becomes [a]]b]; a null
	/// name gives [].
	/// </summary>
	private static string QuoteTableName(string tableName)
	{
		return "[" + (tableName ?? string.Empty).Replace("]", "]]") + "]";
	}
	
	/// <summary>
	/// Returns an array the same length as tableNames and in the same order. A table that fails to
	/// open or read leaves its slot null, and the loop logs the error and moves on to the next
	/// name.
	/// </summary>
	public static DataTable[] GetDataTables(string[] tableNames)
	{
		
        string path = GetPath();
		FixedDB(path, dbName);
        OdbcConnection connection = GetAccessConnection(path + dbName);
        OdbcCommand command;
        string commandHead = "select * from ";
		
		DataTable[] dts = new DataTable[tableNames.Length];
		for(int i=0; i<tableNames.Length; i++){
	        try
	        {
	            command = new OdbcCommand(commandHead + QuoteTableName(tableNames[i]), connection);
	            // The connection is opened once per table. The finally block closes it if an
	            // exception left it open, so the next iteration can open it again.
	            connection.Open();
	            OdbcDataReader reader = command.ExecuteReader();
	
	            dts[i] = new DataTable(tableNames[i]);
	            dts[i].Load(reader);
	
	            reader.Close();
	            connection.Close();
	        }
	        catch(System.Exception e)
	        {
	            Debug.Log(e.ToString());
	            continue;//换一张表读
	        }
	        finally
	        {
	            if (connection.State != ConnectionState.Closed)
	            {
	                connection.Close();
	            }
	        }
		}
		// The connection is disposed only after every name has been tried.
		connection.Dispose();
		return dts;
	}
	
	/// <summary>
	/// row and col are zero-based, and out-of-range values throw from the DataTable collections.
	/// </summary>
	public static object ReadCell(DataTable dt, int row, int col)
	{
		return dt.Rows[row][dt.Columns[col]];
	}
	
	/// <summary>
	/// Returns one value per column, in column order; for a table with three columns, row 0 gives
	/// the three cells of the first row.
	/// </summary>
	public static object[] ReadRow(DataTable dt, int row)
	{
		int size = dt.Columns.Count;
		object[] os = new object[size];
		for(int col=0; col<size; col++){
			os[col] = ReadCell(dt, row, col);
		}
		return os;
	}
	//已经打印到手机端的Log里，使static可访问
	public static void printTable(DataTable dt)
	{
		Debug.Log("***********Table:" + dt.ToString() + "***********");
		for(int i=0; i<dt.Rows.Count; i++){
			DataRow dr = dt.Rows[i];
			string str = string.Empty;
			for(int j=0; j<dt.Columns.Count; j++){
				str += dr[dt.Columns[j]].ToString() + "|";
			}
			Debug.Log(str);
		}
	}
}
