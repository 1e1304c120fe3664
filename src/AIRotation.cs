/*
 * Holds the rotation behaviour for one step, chosen by type. RT_ALWAYS spins at speed degrees per
 * second about axis, RT_AGAIN swings back and forth by angle around the AI's begin rotation,
 * RT_LOOKTARGET snaps to face the target, and RT_ROTATETARGET eases toward it. IsEnd stops
 * RT_ALWAYS after angle degrees and any type after time seconds, and -1 disables either limit.
 */
using UnityEngine;

public class AIRotation
{
    public const byte RT_LOOKTARGET = 0;
    public const byte RT_AGAIN = 1;
    public const byte RT_ALWAYS = 2;
    public const byte RT_ROTATETARGET = 3;

    internal int id;
    internal byte type;
    internal float time;
    internal short angle;
    internal short speed;

    internal Vector3 axis;

    /// <summary>
    /// angleAlready is the signed total of degrees spun by RT_ALWAYS since Init.
    /// </summary>
    private float angleAlready;
    /// <summary>
    /// Holds the angle left to the goal after the last RT_ROTATETARGET frame.
    /// </summary>
    private float offsetAngle;

    private bool isEnd;

    private Quaternion slerp;
    private Quaternion target;
    private static Vector3 DEFAULT_POINT = new Vector3(0, 20, 50);

    public void Init()
    {
        offsetAngle = 1;
        angleAlready = 0;
        axis = Vector3.up;
    }

    private bool IsTimeOut(float runTime)
    {
        if (time == -1)
            return false;
        return runTime >= time;
    }

    private bool RotatedTarget()
    {
        return (time != -1 && offsetAngle < 0.1);
    }

    private bool RotatedOver()
    {
        // angle -1 means spin without limit. A backward spin counts its turn as well.
        return (angle != -1 && Mathf.Abs(angleAlready) >= angle);
    }

    public void Rotate(AI ai)
    {
        switch (type)
        {
            case RT_ALWAYS:
                // isUnWise reverses the spin, and angleAlready then counts down.
                float offsetAngle = ai.isUnWise ? -GetSpeed() : GetSpeed();
                ai.gameObject.transform.Rotate(axis, offsetAngle);
                angleAlready += offsetAngle;
                break;
            case RT_AGAIN:
                RotateAgain(ai, axis);
                break;
            case RT_LOOKTARGET:
                if (!ai.target)
                    return;
                ai.transform.LookAt(ai.target.transform);
                break;
            case RT_ROTATETARGET:
                Quaternion target;
                if (!ai.HasTarget())
                    target = Quaternion.LookRotation(DEFAULT_POINT - ai.transform.position);
                else if (ai.targetRotation != Quaternion.identity)
                    target = ai.targetRotation;
                else
                    target = Quaternion.LookRotation(ai.GetTarPosition() - ai.transform.position);
                // Slerp with t = speed * deltaTime covers a fraction of the remaining gap each
                // frame, so the turn slows as it closes in; speed 5 at a 0.02 s step covers 10% of
                // the gap.
                ai.transform.rotation = Quaternion.Slerp(ai.transform.rotation, target, GetSpeed());
                this.offsetAngle = Quaternion.Angle(ai.transform.rotation, target);
                break;
        }

    }

    public bool IsEnd(float runTime)
    {
        // Only RT_ALWAYS has an angle limit; other types end only by time.
        isEnd = false;
        switch (type)
        {
            case RT_ALWAYS:
                isEnd = RotatedOver();
                break;
        }
        return isEnd || IsTimeOut(runTime);
    }

    private void RotateAgain(AI ai, Vector3 axis)
    {
        // Once the object is within 0.1 degrees of +angle (or -angle), isUnWise flips so it heads
        // for the opposite side, swinging around beginRotation. The same flag also sets
        // RT_ALWAYS's spin direction for this AI.
        slerp = Quaternion.AngleAxis(ai.isUnWise ? -angle : +angle, axis);
        target = ai.beginRotation * slerp;
        ai.gameObject.transform.rotation = Quaternion.RotateTowards(ai.gameObject.transform.rotation, target, GetSpeed());
        float f = Quaternion.Angle(ai.gameObject.transform.rotation, ai.beginRotation * slerp);
        if (f <= 0.1)
        {
            ai.isUnWise = !ai.isUnWise;
        }
    }

    
    private float GetSpeed()
    {
        // Degrees for this frame.
        return speed * Time.deltaTime;
    }

    public bool NeedTarget()
    {
        return (type == RT_LOOKTARGET || type == RT_ROTATETARGET);
    }

    public void Print()
    {
        Debug.Log("* AIRotation id = " + id + ", type = " + type + ", angle = " + angle + ", time = " + time + ", speed = " + speed);
    }
}
