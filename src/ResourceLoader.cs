/*
 * Caches Resources.Load results keyed by path joined to name, so repeated loads of one asset
 * return the cached object until Free drops the entry. Free with a path alone drops every key that
 * starts with that prefix.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ResourceLoader
{
    private Dictionary<string, UnityEngine.Object> objects = new Dictionary<string, UnityEngine.Object>();
    private UnityEngine.Object tempObject;

    public ResourceLoader() { }

    public UnityEngine.Object Load(string path, string name)
    {
        return GetObject(path, name);
    }

    public T Load<T>(string path, string name) where T : UnityEngine.Object
    {
        return Load(path, name) as T;
    }

    public void Free(string path)
    {
        // Keys are copied to a list first because removing from a Dictionary while enumerating it
        // throws.
        List<string> objectsName = new List<string>(objects.Keys);
        foreach (string keyName in objectsName)
        {
            if (!keyName.StartsWith(path))
            {
                continue;
            }
            objects.Remove(keyName);
        }
    }

    public void Free(string path, string name)
    {
        objects.Remove(path + name);
    }

    #region 【核心接口】
    private UnityEngine.Object GetObject(string path, string name)
    {
        if (!objects.TryGetValue(path + name, out tempObject))
        {
            tempObject = LoadObject(path, name);
            // A missing asset is cached as null too, so later calls return null without loading
            // again until the entry is freed.
            objects.Add(path + name, tempObject);
        }
        return tempObject;
    }

    private UnityEngine.Object LoadObject(string path, string name)
    {
        return Resources.Load(path + name);
    }
    #endregion
}
