/*
 * Registers each carrying GameObject by name in a static dictionary during Awake and removes it on
 * destroy; a name already present gets "_" plus a counter shared by all instances, e.g. "Door_2".
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneObject : MonoBehaviour
{
    public static Dictionary<string, GameObject> GameObjects = new Dictionary<string, GameObject>();
    static private int conflictCount = 0;
    private void Awake()
    {
        if (GameObjects.ContainsKey(this.name))
        {
            Debug.LogWarning("SceneObject: Warning! All cameras used with SecurityCamera should have unique names. Conflict has been automatically renamed.");
            this.name += "_" + (++conflictCount);
        }
        GameObjects.Add(this.name, this.gameObject);
    }
    void Start()
    {
    }
    void OnDestroy()
    {
        GameObjects.Remove(this.name);
    }
}
