using UnityEngine;

/// <summary>
/// 曲线: holds an animation curve set on the object, for scripts that ease by it.
/// </summary>
public class Curve : MonoBehaviour
{
	public AnimationCurve animationCurve;
}
