/*
 * Copies db.pak through WWW from the application package's assets into the persistent data folder,
 * then opens it and reads a header. The header is a short that must convert to 'A', a short file
 * count, that many length-prefixed ASCII names, then one int offset per file. After LoadPack the
 * static fileStream stays open, and the Read methods and Skip consume it in sequence from wherever
 * the last call left it; ClosePack closes it.
 */
using UnityEngine;
using System.IO;
using System.Text;

public class Pack
{
	private const string packName = "db.pak";
	private static FileStream fileStream;//文件流
	public static string[] files;				//文件数组列表
	/// <summary>
	/// Holds one int per file, read after all names and in the same order as files.
	/// </summary>
	private static int[] offsetArray;			//文件的长度所对的字节长度
	
	public static void LoadPack()
	{
		string packPath = GetPath() + packName;
		FixedDB(GetPath(),packName);
		if(File.Exists(packPath))
		{
			// The stream stays open for later Read and Skip calls until ClosePack.
			fileStream = File.OpenRead(packPath);
			OpenPack();
		}
	}
	
	public static void ClosePack()
	{
		if (fileStream != null)
			fileStream.Close();
	}
	/// <summary>
	/// 打开包
	/// </summary>
	/// <returns>文件个数</returns>
	private static int OpenPack()
	{
		// The marker is read as a 2-byte big-endian short, and the value 65 converts to 'A'; any
		// other value logs an error and returns -1 before files is filled.
		char head = System.Convert.ToChar(ReadShort());
		if (head != 'A')
		{
			Debug.Log("file format error");
			return -1;
		}
		
		int len = ReadShort();
		files = new string[len];
		offsetArray = new int[len];
		
		// Each name is prefixed by a single length byte, so a name is at most 255 bytes, and it is
		// decoded as ASCII.
		for (int i = 0; i < len; i++)
		{
			//存放文件列表的文件长度是多少
			byte size = ReadByte();
			
			//开辟这样文件长度的字节数组用来读取文件名称
			byte[] nameArray = new byte[size];
			
			//读取文件名称
			fileStream.Read(nameArray, 0, size);
			
			//保存文件名称
			files[i] = encoding.GetString(nameArray);
		}
		
		for (int i = 0; i < len; i++)
		{
			//保存文件偏移
			offsetArray[i] = ReadInt();
		}
		return len;
	}
	
	public static void Skip(int i)
	{
		// Entry 0 has no predecessor, so its distance is its own offset.
		int prev = i == 0 ? 0 : offsetArray[i - 1];
		
		// Moves forward from the current position by the difference between consecutive offsets.
		// With offsets 10 and 25, Skip(1) advances 15 bytes, so the stream must already sit where
		// entry i begins.
		fileStream.Seek(offsetArray[i] - prev, SeekOrigin.Current);
	}
	
	static void FixedDB(string appDBPath, string appDBPathName) {
		Debug.Log("!File.Exists");
		WWW loadDB = new WWW("jar:file://" + Application.dataPath+"!/assets/"+appDBPathName);
		// Spins until the download completes, so the bytes are complete before they are written.
		while (!loadDB.isDone) { }
		Debug.Log("WriteAllBytes | "+loadDB.size+" | "+Application.dataPath);
		// Overwrites any existing copy on every LoadPack.
		File.WriteAllBytes(appDBPath + appDBPathName,loadDB.bytes);//直接为文件路径赋值 
	}
	
	private static string GetPath()
	{
		return Application.persistentDataPath + "/";
	}
	//读取short类型变量
	private static Encoding encoding=new ASCIIEncoding();
	/// <summary>
	/// A shared buffer that ReadShort and ReadDebugShort overwrite on each call.
	/// </summary>
	private static byte[] shortReader=new byte[2];
	public static short ReadShort()
	{
		//首先是读取文件列表的长度
		fileStream.Read(shortReader, 0, 2);
		
		return ToShort(shortReader);
	}
	
	public static short ReadDebugShort()
	{
		//首先是读取文件列表的长度
		fileStream.Read(shortReader, 0, 2);
		
		Debug.Log("ReadDebugShort");
		foreach(short i in shortReader)
		{
			Debug.Log("i = " + i);
		}
		return ToShort(shortReader);
	}
	
	private static short ToShort(byte[] shortReader)
	{
		// Big-endian: bytes 0x01, 0x02 give 258. A first byte of 0x80 or more yields a negative
		// short after the cast, for example 0x80, 0x00 gives -32768.
		return (short)((shortReader[0] << 8)+ shortReader[1]);
	}

	public static int ReadInt()
	{

		//首先是读取文件列表的长度
		fileStream.Read(intReader, 0, 4);

		return ToInt(intReader);
	}

	public static int ReadDebugInt()
	{
		try
		{
			Debug.Log("ReadDebugInt");
		//首先是读取文件列表的长度
		    fileStream.Read(intReader, 0, 4);

			foreach(int i in intReader)
			{
				Debug.Log(i);
			}
		}
		catch(System.Exception e)
		{
			Debug.Log(e.ToString());
		}
		return ToDebugInt(intReader);
	}

	private static int ToInt(byte[] intReader)
	{

		int value = 0;
		for (int i = 0, len = intReader.Length; i < len; i++)
		{
			// Big-endian: for 4 bytes the shifts are 24, 16, 8 and 0, so bytes 0, 0, 1, 0 give
			// 256; the & 31 keeps each shift within 0 to 31.
			value += intReader[i] << (8 * (len - i - 1) & 31);
		}

		return value;
	}

	private static int ToDebugInt(byte[] intReader)
	{
		int value = 0;
		for (int i = 0, len = intReader.Length; i < len; i++)
		{
			
			Debug.Log("intReader[" + i + "] = " + intReader[i] );
			value += intReader[i] << (8 * (len - i - 1) & 31);
			
			Debug.Log("len - i = " + (len - i) + ", move = " + (intReader[i] << (8 * (len - i))));
			
		}
		
		return value;
	}

	//读取字符串类型变量
	public static string ReadString()
	{
		//首先读取该字符串在字节数组中的长度
		short size= ReadShort();

		//然后读取这个长度的字节数组
		strReader=new byte[size];
		// The byte count comes from the short read just before, and a new buffer is allocated for
		// each string.
		fileStream.Read(strReader,0,size);
		
		return ToStr(strReader);
	}							   
	
	private static string ToStr(byte[] strReader)
	{
		return encoding.GetString(strReader);
	}
	
	private static byte[] intReader= new byte[4];
	private static byte[] strReader;

	public static byte ReadByte()
	{
		// At end of stream FileStream.ReadByte returns -1, which Convert.ToByte rejects with an
		// OverflowException.
		return System.Convert.ToByte(fileStream.ReadByte());
	}

}
