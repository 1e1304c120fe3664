/*
 * Builds, once in Awake, a map from each child's name to its sibling index so GetMember can fetch
 * a child by name with one lookup.
 */
using UnityEngine;
using System.Collections.Generic;

public class MemberPositioner : MonoBehaviour 
{
    public Dictionary<string, int> positioner = new Dictionary<string, int>();

    void Awake()
    {
        UpdatePositioner(); 
    }
	
    private void UpdatePositioner()
    {
        positioner.Clear();
        string memberName;
        for (int i = 0; i < this.transform.childCount; ++i)
        {
            memberName = this.transform.GetChild(i).name;
            // With duplicate names, the first child's index is kept.
            if (positioner.ContainsKey(memberName))
            {
                continue;
            }
            positioner.Add(memberName, i);
        }
    }

    /// <summary>
    /// Uses the index recorded in Awake; an unknown name throws KeyNotFoundException.
    /// </summary>
    public Transform GetMember(string name)
    {
        return this.transform.GetChild(positioner[name]);
    }
}
