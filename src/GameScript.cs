using UnityEngine;

/// <summary>
/// 游戏脚本基类
/// </summary>
public class GameScript : MonoBehaviour
{
}
