/*
 * Keeps a static name-to-instance registry of these components, adding each in Start and removing
 * it in OnDestroy; a duplicate name gets a suffix from a shared counter, so a second "Lamp"
 * becomes "Lamp_1".
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneLight : MonoBehaviour
{
    public static Dictionary<string, SceneLight> Lights = new Dictionary<string, SceneLight>();
    static private int conflictCount = 0;
    private void Start()
    {
        if (Lights.ContainsKey(this.name))
        {
            Debug.LogWarning("SecurityCamera: Warning! All cameras used with SecurityCamera should have unique names. Conflict has been automatically renamed.");
            this.name += "_" + (++conflictCount);
        }
        Lights.Add(this.name, this);
    }
    private void OnDestroy()
    {
        Lights.Remove(this.name);
    }
}
