/// <summary>
/// 指定路径
/// </summary>
public class FilePath
{
	/// <summary>
	/// WingPlane
	/// </summary>
	public const string wing = "Prefabs/WingPlane/";
	/// <summary>
	/// 敌人路径
	/// </summary>
	public const string enemy = "Prefabs/Enemy/";
	/// <summary>
	/// 怪物子弹预制的路径
	/// </summary>
	public const string enemyBullet = "Prefabs/Bullet/Enemy/";
	/// <summary>
	/// 主角子弹预制的路径
	/// </summary>
	public const string playerBullet = "Prefabs/Bullet/Player/";
	/// <summary>
	/// 声音路径
	/// </summary>
	public const string sound = "Prefabs/Sound/";
	/// <summary>
	/// 特效路径
	/// </summary>
	public const string effect = "Prefabs/Effect/";
	/// <summary>
	/// 道具路径
	/// </summary>
	public const string item = "Prefabs/Item/";
	/// <summary>
	/// 皮肤路径
	/// </summary>
	public const string skin = "Prefabs/Skin/";
	/// <summary>
	/// UI路径
	/// </summary>
	public const string ui = "Prefabs/UI/";
	/// <summary>
	/// 角色路径
	/// </summary>
	public const string player = "Prefabs/Player/";
	/// <summary>
	/// 挑战模式路径
	/// </summary>
	public const string challenge = "Prefabs/UI/Challenge/";
	/// <summary>
	/// 警告路径
	/// </summary>
	public const string waring = "Prefabs/UI/waring/";
	/// <summary>
	/// 提示路径
	/// </summary>
	public const string tip = "Prefabs/UI/Tip/";
	/// <summary>
	/// 教学路径
	/// </summary>
	public const string teach = "Prefabs/Teach/";
	/// <summary>
	/// 选择界面
	/// </summary>
	public const string choose = "Prefabs/UI/Choose/";
	/// <summary>
	/// 辅助武器路径
	/// </summary>
	public const string assistWeapon = "Prefabs/AssistWeapon/";
	/// <summary>
	/// 地图预制件路径
	/// </summary>
	public const string map = "Prefabs/Map/";
	/// <summary>
	/// GUITexture路径
	/// </summary>
	public const string guiTexture = "Prefabs/GUITexture/";
}
