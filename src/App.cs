
/// <summary>
/// 应用
/// </summary>
public class App
{
	public static bool pause;
}
