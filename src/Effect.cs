/*
 * Defines byte identifiers for effects and two parallel arrays: keys lists the identifiers and
 * names holds the matching name at the same position.
 */
using UnityEngine;

public class Effect
{
	public static bool isFast=false;
	public const byte BOUNCE=0;
	public const byte MOUMENTINVINCIBLE=1;
	public const byte UPER=2;
	public const byte UPER_TRAIL=3;
	public const byte BOMB_PTC_1=4;
	public const byte BOMB_PTC_2=5;
	public const byte BOMB_PTC_3=6;
	public const byte BOMB_PTC_4=7;
	public const byte BOMB_BOSS=8;
	public const byte SHOCKWAVE_BOSS=9;

	public static byte[] keys = new byte[]{
		BOUNCE,
		MOUMENTINVINCIBLE,
		UPER,
		UPER_TRAIL,
		BOMB_PTC_1,
		BOMB_PTC_2,
		BOMB_PTC_3,
		BOMB_PTC_4,
		BOMB_BOSS,
		SHOCKWAVE_BOSS
	};
	
	/// <summary>
	/// Order must follow the constants, because each constant equals its position, so value 9
	/// (SHOCKWAVE_BOSS) selects "shockWave".
	/// </summary>
	public static string[] names=new string[]{
		"bounce",
		"shieldEnable",
		"uper",
		"uper_trail",
		"bomb_ptc_1",
		"bomb_ptc_2",
		"bomb_ptc_3",
		"bomb_ptc_4",
		"bomb_boss",
		"shockWave"
	};
}
