/*
 * Shows the weapon groups registered on this object one at a time. A switch hides the current
 * group and waits the next group's waitTime with no group shown. FixedUpdate then shows the group
 * at nextGroupIndex and starts its display clock from that group's time. When the clock runs out,
 * the next index modulo the group count is chosen and the cycle repeats.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponManager : MonoBehaviour {

    public int groupCount;
    [System.NonSerialized]
    public int groupIndex = -1;
    [System.NonSerialized]
    public int nextGroupIndex;      // 下一组武器
    /// <summary>
    /// Keys are normally the groups' groupIds, and the index fields refer to these keys.
    /// </summary>
    private Dictionary<int, WeaponGroup> weaponGroups = new Dictionary<int, WeaponGroup>();

    public Dictionary<int, WeaponGroup> WeaponGroups
    {
        get { return weaponGroups; }
        set { weaponGroups = value; }
    }

    public enum ChangeMode
    {
        WithTime,
        WithLife
    }
    public ChangeMode changeMode;
    private float changeClock;                  // 换弹计时器
    private float waitChangeClock;              // 换弹间隔计时器
	void FixedUpdate () {
        // Nothing else runs until this clock drops below zero; it starts at 0, so the first step
        // only pushes it below zero.
        if(waitChangeClock >= 0)
        {
            waitChangeClock -= Time.deltaTime;
            return;
        }

        // A groupIndex of -1, set by SetNextWeapon or OnDisable, makes this true, so the chosen
        // group is shown once the wait ends.
        if(nextGroupIndex != groupIndex)
        {
            ChangeWeaponGroup(nextGroupIndex);
        }
		
        // -1 means no display clock is running until ChangeWeaponGroup(int) sets it from the shown
        // group's time.
        if(changeClock == -1)
        {
            return;
        }

        if(changeClock >= 0)
        {
            changeClock -= Time.deltaTime;
        }
        else
        {
            changeClock = -1;
            ChangeWeaponGroup();
        }
	}

    /// <summary>
    /// A duplicate groupId is stored under the current count instead; with keys 0 and 1 taken, a
    /// second 1 becomes 2. Add throws if that key is also taken.
    /// </summary>
    public void AddWeaponGroup(int groupId, WeaponGroup weaponGroup)
    {
        int key;
        if (weaponGroups.ContainsKey(groupId))
        {
            key = weaponGroups.Keys.Count;
        }
        else
        {
            key = groupId;
        }
        weaponGroups.Add(key, weaponGroup);
    }

    /// <summary>
    /// 显示下一组武器
    /// </summary>
    /// <param name="nextId">下一组武器id</param>
    /// <param name="waitTime">下一组武器等待时间</param>
    private void SetNextWeapon(int nextId, float waitTime)
    {
        // The current group is hidden at once and the next one appears only after its waitTime;
        // meanwhile no group is current (-1), so the next one is shown even when it is the same.
        SetVisiableOfWeaponGroup(groupIndex, false);
        groupIndex = -1;
        nextGroupIndex = nextId;
        waitChangeClock =waitTime;
    }

    /// <summary>
    /// 切换到下一武器组
    /// </summary>
    public void ChangeWeaponGroup()
    {
        int nextId = groupIndex;
        if (weaponGroups.Count == 0)
        {
            nextId = 0;
        }
        else
        {
            nextId = (groupIndex + 1) % weaponGroups.Count;
        }
        SetNextWeapon(nextId, weaponGroups[nextId].waitTime);
    }

    /// <summary>
    /// 切换到指定的武器组
    /// </summary>
    public void ChangeWeaponGroup(int groupIndex)
    {
        this.groupIndex = groupIndex;

        WeaponGroup weaponGroup;
        WeaponGroup twiceGroup = null;
        foreach (int key in weaponGroups.Keys)
        {
            if(!weaponGroups.TryGetValue(key, out weaponGroup))
            {
                continue;
            }
            if (groupIndex == key)
            {
                changeClock = weaponGroup.time;
                twiceGroup = weaponGroup;
            }
            else
            {
                weaponGroup.SetVisiable(false);
            }
        }
        if(twiceGroup != null)
        {
            twiceGroup.SetVisiable(true);
        }
    }

    /// <summary>
    /// A key with no group does nothing; showing a group also restarts the display clock.
    /// </summary>
    private void SetVisiableOfWeaponGroup(int groupIndex, bool isVisiable)
    {
        WeaponGroup weaponGroup;
        if (!weaponGroups.TryGetValue(groupIndex, out weaponGroup))
        {
            return;
        }
        if (isVisiable)
        {
            changeClock = weaponGroup.time;
        }
        weaponGroup.SetVisiable(isVisiable);
    }

    void OnDisable()
    {
        foreach(WeaponGroup weaponGroup in weaponGroups.Values)
        {
            weaponGroup.SetVisiable(false);
        }
        // No group is current, so the next FixedUpdate after enabling shows nextGroupIndex again.
        groupIndex = -1;
    }

}
