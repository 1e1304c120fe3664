/*
 * Holds settings for repeated shots: totalCount shots, waitTime, and an angle turned into a
 * rotation about a given axis.
 */
using UnityEngine;

public class BulletShoot
{
    internal short totalCount;
    internal float waitTime;
    internal short angle;

    public bool IsDepleted(int count)
    {
        // A totalCount of 0 or less counts as depleted immediately.
        return count >= totalCount;
    }

    public Quaternion GetQuaternion(Vector3 axis)
    {
        return Quaternion.Euler(angle * axis);
    }

    public void Print()
    {
        Debug.Log("BulletShoot totalCount = " + totalCount + ", waitTime = " + waitTime + ", angle = " + angle);
    }
}
