/*
 * Runs a game object through a sequence of behaviour steps, where each entry of aiObjs is an index
 * into Data.aiObj. While the game is not time-stopped, the AI is not paused and steps remain,
 * FixedUpdate moves and rotates the object through the current step's AIMove and AIRotation. It
 * switches to the next step once both parts report ending, and runTime restarts from zero for that
 * step. Targets come from the step's target kind, from trigger contacts, or from a replacement
 * enemy when the current one is gone. StartAIAfterToPosition empties the step list during an
 * iTween move and StartAI restores it afterwards.
 */
using UnityEngine;

public class AI : MonoBehaviour
{
    internal GameObject target;
    internal Vector3 targetPosition;
    internal Quaternion beginRotation;
    internal Quaternion targetRotation;
    internal Vector3 forTarPosition;

    /// <summary>
    /// Steps run in array order; once the index passes the last entry, IsEnd is true and
    /// FixedUpdate stops doing anything.
    /// </summary>
    public int[] aiObjs;
    private int aiIndex;
    internal float runTime;
    private float waitTime;
    private bool isPause;
    public bool isUnWise;

    private AIObject aiObj;
    private AIMove aiMove;
    private AIRotation aiRot;

    private int[] startObjs;
    private GameObject startTarget;

    void Start()
    {
        Init();
    }

    void OnEnable()
    {
        // Re-enabling restarts the sequence from step 0 and unpauses it.
        SetAIObject(0);
        Continue();
    }

    void OnDisable()
    {
        Pause();
    }

    internal void Init()
    {
        target = null;
        beginRotation = transform.rotation;
        targetRotation = Quaternion.identity;
        SetAIObject(0);
    }

    void FixedUpdate()
    {
        // Frozen time, a pause or a finished sequence all skip the frame entirely, so runTime does
        // not advance in any of these cases.
        if (Time.timeScale == 0)
            return;
        if (isPause)
            return;
        if (aiObj == null)
            return;
        if (IsEnd())
            return;

        // While a wait set by Wait is pending, the step neither moves nor counts runTime.
        if (waitTime > 0)
        {
            waitTime -= Time.deltaTime;
            return;
        }

        if (aiObj.NeedMove())
            this.Move(aiMove);
        if (!aiObj.RotateEnd(runTime))
            this.Rotate(aiRot);

        // On the frame a step ends, runTime is not increased; SetAIObject resets it to 0 for the
        // next step.
        if (aiObj.IsEnd(runTime))
            SetAIObject(aiIndex + 1);
        else
            runTime += Time.deltaTime;
    }

    public void Pause()
    {
        isPause = true;
    }

    internal void Wait(float time)
    {
        waitTime = time;
    }

    public void Continue()
    {
        isPause = false;
    }

    public Quaternion GetTarRotation()
    {
        // Requires a non-null target.
        return Quaternion.LookRotation(target.transform.position - transform.position);
    }

    public void SetTarRotation(Quaternion targetRotation)
    {
        this.targetRotation = targetRotation;
    }

    public Vector3 GetTarPosition()
    {
        // When the target has a BoxCollider, this aims at the box's centre in world space rather
        // than at the transform's pivot.
        BoxCollider box = target.GetComponent<BoxCollider>();
        if (box)
            return box.transform.TransformPoint(box.center);
        return target.transform.position;
    }

    public void StartAIAfterToPosition(Vector3 position)
    {
        // An empty aiObjs makes IsEnd true, so FixedUpdate stays idle while iTween moves the
        // object for 0.5 s.
        startObjs = aiObjs;
        aiObjs = new int[] {};
        // iTween invokes StartAI by name when the move completes.
        iTween.MoveTo(gameObject, iTween.Hash("position", position, "time", 0.5f,
            "oncomplete", "StartAI"));
    }

    private void StartAI()
    {
        aiObjs = startObjs;
        if (startTarget)
            target = startTarget;
        Continue();
        // An object that was started with no steps is destroyed once it arrives.
        if (startObjs.Length == 0)
            Destroy(gameObject);
    }

    public void StartAIAfterToPosition(Vector3 position, GameObject startTarget)
    {
        this.startTarget = startTarget;
        StartAIAfterToPosition(position);
    }

    private void Move(AIMove move)
    {
        // After the move's time is reached the object stops moving, and with autoDisplay set it is
        // destroyed 0.1 s later.
        if (move.IsTimeOut(runTime))
        {
            if (move.autoDisplay)
                Destroy(gameObject, 0.1f);
            return;
        }

        if (move.NeedTarget())
            CheckMissTarget();

        // Target-following moves use runTime 1, so their speed is speed + offSpeed, and head
        // straight for the target's position.
        if (move.toTarget && HasTarget())
            move.Move(gameObject, 1, forTarPosition, target.transform.position);
        else
            move.Move(gameObject, runTime);
    }

    private void CheckMissTarget()
    {
        // The current target is kept while it is active and is either not an Enemy or an Enemy
        // that is still alive. Otherwise AT_NULL and AT_ENEMY steps take the first entry of
        // MainScript.GetActiveEnemy(1), and other kinds keep the lost target.
        if (target && target.active)
        {
            Enemy enemy = target.GetComponent<Enemy>();
            if (!enemy)
                return;
            if (!enemy.life.IsDead())
                return;
        }
        switch (aiObj.target)
        {
            case AIObject.AT_NULL:
                target = MainScript.GetActiveEnemy(1)[0];
                break;
            case AIObject.AT_ENEMY:
                target = MainScript.GetActiveEnemy(1)[0];
                break;
        }
    }

    private void Rotate(AIRotation rotate)
    {
        if (rotate.NeedTarget())
            CheckMissTarget();
        rotate.Rotate(this);
    }

    private AIObject GetAIObject()
    {
        return Data.aiObj[aiObjs[aiIndex]];
    }

    private void SetAIObject(int index)
    {
        // aiIndex is stored even when it is out of range, because that is what IsEnd checks; in
        // that case aiObj still refers to the previous step.
        aiIndex = index;
        if (aiIndex >= aiObjs.Length)
            return;
        runTime = 0;
        aiObj = GetAIObject();

        if (aiObj.NeedMove())
            aiMove = aiObj.GetAIMove();
        if (aiObj.NeedRotate())
        {
            aiRot = aiObj.GetAIRotation();
            // Init resets the rotation's counted angle and sets its axis back to up, so
            // SetRotationAxis only takes effect if it is called after this.
            aiRot.Init();
        }

        target = GetTarget(aiObj);
    }

    private GameObject GetTarget(AIObject aiObj)
    {
        // AT_PLAYER switches to the player, or to null when there is no player; AT_NULL and
        // AT_COLLIDE keep whatever target is already set.
        switch (aiObj.target)
        {
            case AIObject.AT_NULL:
                break;
            case AIObject.AT_PLAYER:
                if (!Player.Instance)
                    return null;
                return (Player.Instance.gameObject);
            case AIObject.AT_COLLIDE:
                break;
        }
        return target;
    }

    internal bool IsCollideTarget()
    {
        if (aiObj == null)
            return false;
        return aiObj.target == AIObject.AT_COLLIDE;
    }

    private bool IsEnd()
    {
        return aiIndex >= aiObjs.Length;
    }

    void OnTriggerEnter(Collider other)
    {
        // Collide-target steps adopt the first object they touch while they lack a live target,
        // and forTarPosition records where that contact happened.
        if (IsCollideTarget() && !HasTarget())
        {
            target = other.gameObject;
            forTarPosition = transform.position;
        }
    }

    internal bool HasTarget()
    {
        return (target && target.active);
    }

    internal void SetRotationAxis(Vector3 axis)
    {
        if (aiObj == null)
            return;
        // Sets the axis on the rotation taken from Data.aiRot for this step's rotateId.
        aiObj.GetAIRotation().axis = axis;
    }
}
