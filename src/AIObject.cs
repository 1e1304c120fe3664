/*
 * Describes one behaviour step: ids into Data.aiMove and Data.aiRot, where -1 means no movement or
 * no rotation, plus a wait time and a target kind from the AT_ constants. A missing part counts as
 * already ended.
 */
using UnityEngine;

public class AIObject
{
    public const byte AT_NULL = 0;
    public const byte AT_PLAYER = 1;
    public const byte AT_COLLIDE = 2;
    public const byte AT_ENEMY = 3;

    internal int id;
    internal short moveId;
    internal short rotateId;
    internal float waitTime;
    internal byte target;

    public void Init()
    {
        if (rotateId != -1)
            GetAIRotation().Init();
    }

    public bool NormalTarget()
    {
        return target == AT_NULL;
    }

    public bool NeedMove()
    {
        return !(moveId == -1);
    }

    public bool NeedRotate()
    {
        return !(rotateId == -1);
    }

    public bool MoveEnd(float runTime)
    {
        return !NeedMove() || GetAIMove().IsTimeOut(runTime);
    }

    public bool RotateEnd(float runTime)
    {
        return !NeedRotate() || GetAIRotation().IsEnd(runTime);
    }

    public AIMove GetAIMove()
    {
        return Data.aiMove[moveId];
    }

    public AIRotation GetAIRotation()
    {
        return Data.aiRot[rotateId];
    }

    public bool IsEnd(float runTime)
    {
        // Example: a move with time 3 and no rotation ends at runTime 3; if a part has neither a
        // time nor an angle limit, the step never ends.
        return MoveEnd(runTime) && RotateEnd(runTime);
    }

    public void Print()
    {
        Debug.Log("** AIObject ID = " + id + ", moveId = " + moveId + ", rotateId = " + rotateId + ", waitTime = " + waitTime);
    }

}
