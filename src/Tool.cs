/*
 * Static helpers that search a hierarchy for components, upward or downward, and destroy all
 * children of an object. The downward searches walk a work list instead of recursing.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tool : MonoBehaviour
{
    /// <summary>
    /// Starts on the given transform itself, so a component there wins over any parent's; returns
    /// null once the root is passed without a match.
    /// </summary>
    public static T GetComponentInFathers<T> (Transform transform) where T: Component
    {
        Transform tempTransform = transform;
        T comp = null;
        while (comp == null && tempTransform != null)
        {
            comp = tempTransform.GetComponent<T>();
            tempTransform = tempTransform.parent;
        }
        return comp;
    }

    public static T[] GetComponentsInChildrenToArray<T>(Transform transform) where T : Component
    {
        System.Collections.Generic.List<T> components = new System.Collections.Generic.List<T>();
        System.Collections.Generic.List<Transform> tempTransforms = new System.Collections.Generic.List<Transform>();
        tempTransforms.Add(transform);
        // Each transform is added once by its parent and removed once its components are
        // collected, so the loop ends after every descendant is visited; removing at index i
        // shifts the list, so results are not in strict breadth-first order.
        while (tempTransforms.Count > 0)
        {
            for (int i = 0; i < tempTransforms.Count; ++i)
            {
                Transform itemTempTransform = tempTransforms[i];
                components.AddRange(new System.Collections.Generic.List<T>(itemTempTransform.GetComponents<T>()));
                for (int iChirld = 0; iChirld < itemTempTransform.childCount; ++iChirld)
                {
                    tempTransforms.Add(itemTempTransform.GetChild(iChirld));
                }
                tempTransforms.Remove(itemTempTransform);
            }
        }
        return components.ToArray();
    }

    /// <summary>
    /// Walks the hierarchy the same way as the array version and returns the List itself; the start
    /// transform's own components are included.
    /// </summary>
    public static System.Collections.Generic.List<T> GetComponentsInChildren<T>(Transform transform) where T : Component
    {
        System.Collections.Generic.List<T> components = new System.Collections.Generic.List<T>();
        System.Collections.Generic.List<Transform> tempTransforms = new System.Collections.Generic.List<Transform>();
        tempTransforms.Add(transform);
        while (tempTransforms.Count > 0)
        {
            for (int i = 0; i < tempTransforms.Count; ++i)
            {
                Transform itemTempTransform = tempTransforms[i];
                components.AddRange(new System.Collections.Generic.List<T>(itemTempTransform.GetComponents<T>()));
                for (int iChirld = 0; iChirld < itemTempTransform.childCount; ++iChirld)
                {
                    tempTransforms.Add(itemTempTransform.GetChild(iChirld));
                }
                tempTransforms.Remove(itemTempTransform);
            }
        }
        return components;
    }

    public static void DestoryChirldrens(Transform father)
    {
        if (!father)
        {
            return;
        }
        // Destroy takes effect at the end of the frame, so childCount stays fixed and every child
        // is reached.
        for (int i = 0; i < father.childCount; ++i)
        {
            UnityEngine.Object.Destroy(father.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Works like the Transform overload, except that each destroy is delayed by 0.1 seconds.
    /// </summary>
    public static void DestoryChirldrens(GameObject father)
    {
        if (!father)
        {
            return;
        }
        for (int i = 0; i < father.transform.childCount; ++i)
        {
            UnityEngine.Object.Destroy(father.transform.GetChild(i).gameObject, 0.1f);
        }
    }
}
