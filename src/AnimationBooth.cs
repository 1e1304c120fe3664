/*
 * Plays animationClips one at a time on this object's Animation, one clip every delayTime seconds.
 * It runs forward through the list with GameAnimation.Play, then backward with
 * GameAnimation.Rewind, and repeats.
 */
using UnityEngine;

public class AnimationBooth : MonoBehaviour
{
    public AnimationClip[] animationClips;
    public float delayTime;
    public PlayType playType;

    public enum PlayType
    { Loop, Pingpong }

    /// <summary>
    /// Starts at -1 so the first pre-increment yields clip 0.
    /// </summary>
    private int playIndex = -1;
    private float delayClock;
    private bool direction = true;

    void FixedUpdate()
    {
        if (delayClock > 0)
        {
            delayClock -= Time.deltaTime;
            return;
        }
        delayClock = delayTime;
        playIndex = GetPlayIndex();

        if (direction)
        {
            GameAnimation.Play(animation, animationClips[playIndex].name);
            if (playIndex == animationClips.Length - 1)
            {
                // Moving past the end lets the pre-decrement land on the last clip again. With 3
                // clips the order is play 0, 1, 2, then rewind 2, 1, 0, then play 0 again.
                playIndex = animationClips.Length;
                direction = false;
            }
        }
        else
        {
            GameAnimation.Rewind(animation, animationClips[playIndex].name);
            if (playIndex == 0)
            {
                // Resetting to -1 makes the next forward step start again at clip 0.
                playIndex = -1;
                direction = true;
            }
        }
    }

    private int GetPlayIndex()
    {
        if (direction)
        {
            return ++playIndex % animationClips.Length;
        }
        else
        {
            return --playIndex % animationClips.Length;
        }
    }
}
