/*
 * Plays a named clip after animationDealy seconds, repeating when loop is set, and shows the
 * object's children only inside a window of the clip's normalized time. Each replay hides the
 * children and moves the state to Wait, reaching actionBeginTime shows them and moves it to Begin,
 * and passing actionEndTime hides them again and moves it to End. Enabling the component restarts
 * the delay and hides the children.
 */
using UnityEngine;

public class AnimationAction : MonoBehaviour
{

    public Animation animation;
    public string animationName;
    public float animationDealy;
    public bool loop;
    public float animationSpeed;
    public float actionBeginTime;
    public float actionEndTime;

    private ActionState state;
    private float animationClock;
    private float actionBeginClock;
    private bool isAnimation;

    private enum ActionState
    {
        Wait, Begin, End
    }

    void Start()
    {
        animationClock = animationDealy;
        actionBeginClock = actionBeginTime;
    }

    void FixedUpdate()
    {
        if (!animation)
            return;
        UpdateAnimation();

        switch (state)
        {
            case ActionState.Wait:
                // normalizedTime is the fraction of the clip played, so 0.3 means 30% of the way
                // through.
                if (animation[animationName].normalizedTime >= actionBeginTime)
                {
                    ActionBegin();
                    state = ActionState.Begin;
                }
                break;
            case ActionState.Begin:
                // If the end time is not after the begin time, the children stay shown until the
                // next replay hides them.
                if (actionEndTime > actionBeginTime)
                {
                    if (animation[animationName].normalizedTime >= actionEndTime)
                    {
                        ActionEnded();
                        state = ActionState.End;
                    }
                }
                else
                {
                    state = ActionState.End;
                }
                break;
            case ActionState.End:
                break;
        }
    }

    private void UpdateAnimation()
    {
        // NaN marks a non-looping action that has already started, so it plays only once.
        if (float.IsNaN(animationClock))
            return;

        if (animationClock > 0)
        {
            animationClock -= Time.deltaTime;
            return;
        }
        ActionEnded();
        if (loop)
            animationClock = animationDealy;
        else
            animationClock = float.NaN;
        // A speed of 0 keeps the clip's own speed.
        if (animationSpeed != 0)
            animation[animationName].speed = animationSpeed;
        GameAnimation.Play(animation, animationName);
        state = ActionState.Wait;
    }

    private void ActionBegin()
    {
        for (int i = 0; i < transform.childCount; i++)
            transform.GetChild(i).gameObject.SetActiveRecursively(true);
    }

    private void ActionEnded()
    {
        for (int i = 0; i < transform.childCount; i++)
            transform.GetChild(i).gameObject.SetActiveRecursively(false);
    }

    void OnEnable()
    {
        animationClock = animationDealy;
        ActionEnded();
    }
}
