using UnityEngine;

public class GameAnimation : object {

    public const string AT_ATTACK = "attack";
    public const string AT_PHASE = "phase";
    public const string AT_STAY = "stay";
    public const string AT_BRING = "bring";
    public const string AT_ATK2FLY = "atk>fly";

    /// <summary>
    /// Shared by every call. It only holds the last composed name.
    /// </summary>
    private static string tempName;

	/// <summary>
    /// 动画类型和数字id一起组合成动画名字，动画过渡播放
	/// </summary>
	/// <returns>
	/// 成功返回真，否则返回假。
	/// </returns>
	/// <param name='animation'>
	/// 动画
	/// </param>
	/// <param name='type'>
	/// 动画类型，例如：AT_WALK
	/// </param>
	/// <param name='id'>
	/// 动画id: 0,1,2
	/// </param>
    public static bool Play(Animation animation, string type, string id)
    {
        tempName = type + id;

        if (!animation)
            return false;

        // Returns false when the clip has no state of that name.
        if (!animation[tempName])
            return false;

        // Forces forward playback, undoing a negative speed left behind by Rewind.
        animation[tempName].speed = Mathf.Abs(animation[tempName].speed);

        // Blends while something is playing so the clip fades in; otherwise the clip starts
        // directly.
        if (animation.isPlaying)
        {
            animation.Blend(tempName);
        }
        else
        {
            animation.Play(tempName);
        }

        return true;
    }

	/// <summary>
    /// 动画名和数字id一起组合成动画名字，动画过渡播放
	/// </summary>
	/// <returns>
	/// 成功返回真，否则返回假。
	/// </returns>
	/// <param name='animation'>
	/// 动画
	/// </param>
	/// <param name='name'>
	/// 动画 名
	/// </param>
	/// <param name='id'>
	/// 动画id: 0,1,2
	/// </param>
    public static bool Play(Animation animation, string type, int id)
    {
        // Example: type "attack" with id 2 plays "attack2".
        return Play(animation, type, id + string.Empty);
    }

	/// <summary>
    /// 直接动画名播放
	/// </summary>
	/// <returns>
	/// 成功返回true,否则返回false
	/// </returns>
	/// <param name='animation'>
	/// Animation
	/// </param>
	/// <param name='name'>
	/// Name
	/// </param>
    public static bool Play(Animation animation, string name)
    {
        // The empty id leaves the name unchanged.
        return Play(animation, name, string.Empty);
    }

    /// <summary>
    /// 反向播放动画
    /// </summary>
    /// <param name="animation">Animation.</param>
    /// <param name="name">动画名字.</param>
    /// <param name="id">对应动画名组合.</param>
    public static bool Rewind(Animation animation, string type, string id)
    {
        tempName = type + id;


        if (!animation)
            return false;

        AnimationState animationState = animation[tempName];
        if (!animationState)
            return false;

        // Stopping first makes the clip start cleanly from its end instead of blending in.
        if (animation.isPlaying)
            animation.Stop();
        // Negative speed, starting at the full length, plays the clip backward to 0.
        animationState.speed = - Mathf.Abs(animationState.speed);
        animationState.time = animationState.length;

        animation.Play(tempName);

        return true;
    }

    /// <summary>
    /// 反向播放动画
    /// </summary>
    /// <param name="animation">Animation.</param>
    /// <param name="name">动画名字.</param>
    /// <param name="id">对应动画名组合.</param>
    public static bool Rewind(Animation animation, string name)
    {
        return Rewind(animation, name, string.Empty);
    }
}
