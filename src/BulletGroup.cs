/*
 * Describes a fan of num bullets spaced angleSpace degrees apart. GetStartPoint gives the first
 * bullet's offset in spacing units for an anchor, and GetQuaternion turns an offset into a
 * rotation about an axis.
 */
using UnityEngine;

public class BulletGroup
{
    public const byte BA_MIDDLE = 0;
    public const byte BA_CLOCKWISE = 1;
    public const byte BA_UNCLOCKWISE = 2;

    internal byte anchor;
    internal int num;
    internal short angleSpace;
    internal float waitTime;

    public float GetStartPoint(byte anchor)
    {
        switch (anchor)
        {
            case BA_MIDDLE:
                // If offsets step by one from here, num 5 gives -2 to 2 for BA_MIDDLE, -4 to 0 for
                // BA_UNCLOCKWISE, and 0 to 4 for any other anchor.
                return (1 - num) / 2.0f;
            case BA_UNCLOCKWISE:
                return 1 - num;
            default:
                return 0;
        }
    }

    public Quaternion GetQuaternion(float ratio, Vector3 axis)
    {
        // Example: angleSpace 15, ratio -2 and axis up give -30 degrees about y.
        return Quaternion.Euler(axis * angleSpace * ratio);
    }

    public void Print()
    {
        Debug.Log("*BulletGroup waitTime = " + waitTime + ", anchor = " + anchor + ", num = " + num + ", angleSpace = " + angleSpace );
    }
}
