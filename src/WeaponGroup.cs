/*
 * A set of weapon components that are shown or hidden together; it starts hidden and registers
 * itself with the WeaponManager on the same object during Awake.
 */
using UnityEngine;

public class WeaponGroup : MonoBehaviour {

	
    public AnimationEvent animationEvent;
    public int groupId;
    public float waitTime;
    public float time = 2;              // 每个武器组显示时间，用于自动切换
    public Component[] weapons;
	// Use this for initialization
	void Awake () {
        SetVisiable(false);
        WeaponManager weaponMng = GetComponent<WeaponManager>();
        weaponMng.AddWeaponGroup(groupId, this);
	}

    void Start()
    {
        
    }
    /// <summary>
    /// Sets this component's enabled flag and activates or deactivates each listed weapon's whole
    /// object tree, skipping null entries.
    /// </summary>
    public void SetVisiable(bool isVisiable)
    {
        enabled = isVisiable;
	
        foreach(Component w in weapons)
        {
            if (!w)
            {
                continue;
            }
            w.gameObject.SetActiveRecursively(isVisiable);
        }
    }
}
