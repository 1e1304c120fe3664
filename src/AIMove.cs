/*
 * Holds per-step movement settings. Speed grows by offSpeed per second of runTime, is limited in
 * magnitude by speedMax unless that is -1, and is applied either forward along the object's own
 * axis or straight toward a target point; a time of -1 means the move never times out.
 */
using UnityEngine;

public class AIMove
{
    internal int id;
    internal float time;
    internal int speed;
    internal int speedMax;
    internal int offSpeed;
    internal bool autoDisplay;
    internal bool toTarget;

    private float GetSpeed(float runTime)
    {
        // Example: speed 10, offSpeed 5 and runTime 2 give 20 units per second, which speedMax 15
        // clamps to 15, then multiplied by deltaTime.
        return (ClampSpeed(speed + offSpeed * runTime) * Time.deltaTime);
    }

    private float ClampSpeed(float speed)
    {
        if (speedMax == -1)
            return speed;
        // The sign is kept so negative speeds move backward, for instance -20 with speedMax 15
        // becomes -15.
        return Mathf.Sign(speed) * Mathf.Clamp(Mathf.Abs(speed), 0, Mathf.Abs(speedMax));
    }

    public void Move(GameObject obj, float runTime, Vector3 begin, Vector3 target)
    {
        // MoveTowards never overshoots, so the object stops exactly on the target.
        obj.transform.position = Vector3.MoveTowards(obj.transform.position,
            target, GetSpeed(runTime));
    }

    public void Move(GameObject obj, float runTime)
    {
        obj.transform.Translate(Vector3.forward * GetSpeed(runTime));
    }

    public bool IsTimeOut(float runTime)
    {
        if (time == -1)
            return false;
        return runTime >= time;
    }

    public bool NeedTarget()
    {
        return toTarget;
    }

    public void Print()
    {
        Debug.Log("* AIMove id = " + id + ", speed = " + speed + ", speedMax = " + speedMax + ", offSpeed = " + offSpeed + ", time = " + time + ", auto = " + autoDisplay
            + ", toTar = " + toTarget);
    }
}
