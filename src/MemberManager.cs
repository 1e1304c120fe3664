/*
 * Pools instances of prefabs loaded from Resources under one root object, grouping them into named
 * child containers called branches. Prefabs are cached by name after the first Resources.Load of
 * path plus name. Most AddMember overloads first try to reactivate an inactive child with the same
 * name, and instantiate a new copy only when none is found, so hiding a member returns it to the
 * pool. Keepers are single instances named name|key that are found again whether they are active
 * or hidden. Branch objects are renamed to base|count on lookup, and DestoryBranchs rewrites that
 * count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MemberManager
{
    public static bool isDebug = false;

    /// <summary>
    /// Root object for branches and for members added without a branch; it is null when built with
    /// the parameterless constructor, and GetBranch then places new branches at scene root.
    /// </summary>
    public Transform kind;
    /// <summary>
    /// Maps a numeric key to a prefab name and is filled only by the four-argument constructor; the
    /// byte overloads of AddMember and AddKeeper look names up here.
    /// </summary>
    private Dictionary<byte, string> memberNames = new Dictionary<byte, string>();
    /// <summary>
    /// Prefab cache keyed by name without the path, shared by GetMemberPrefabs and
    /// AddMember&lt;T&gt;.
    /// </summary>
    private Dictionary<string, GameObject> memberPrefabs = new Dictionary<string, GameObject>();
    /// <summary>
    /// Branch containers keyed by their base name; the objects themselves are renamed to
    /// base|count, so lookups use the key, not the object name.
    /// </summary>
    public Dictionary<string, Transform> branchs = new Dictionary<string, Transform>();
    /// <summary>
    /// Prefix joined directly to each name for Resources.Load, so it carries its own trailing
    /// separator, e.g. "Prefabs/Enemy/" plus "Orc".
    /// </summary>
    private string path;

    public MemberManager() { }
    public MemberManager(string kindName, string memberPath)
    {
        this.kind = new GameObject(kindName).transform;
        path = memberPath;
    }
    public MemberManager(string kindName, string memberPath, Transform father)
    {
        this.kind = new GameObject(kindName).transform;
        path = memberPath;
        kind.parent = father;
        // Moves the root to the parent's world position; setting the parent alone would leave the
        // new object's world position at the origin.
        kind.position = father.position;
    }
    public MemberManager(string kindName, string memberPath, byte[] memberKeys, string[] memberNames)
    {
        this.kind = new GameObject(kindName).transform;
        path = memberPath;
        // Pairs keys with names up to the shorter array, so 3 keys and 2 names give 2 entries; a
        // repeated key makes Dictionary.Add throw.
        for (int iMember = 0, memberLength = Mathf.Min(memberKeys.Length, memberNames.Length); iMember < memberLength; ++iMember)
        {
            this.memberNames.Add(memberKeys[iMember], memberNames[iMember]);
        }
    }


    #region AddMember相关
    /// <summary>
    /// Separator between a base name and its suffix, in keeper names such as "Hero|7" and branch
    /// names such as "enemy|5".
    /// </summary>
    public static char KEY = '|';
    /// <summary>
    /// Shared scratch buffer for the split in UpdateChildCount.
    /// </summary>
    private static string[] tempString;
    /// <summary>
    /// Scratch for byte-key lookups; TryGetValue writes null into it for an unknown key, which is
    /// the not-found test the byte overloads use.
    /// </summary>
    private string tempName = string.Empty;
    /// <summary>
    /// Uses the prefab's own stored position and rotation as the pose, so the prefab must load; its
    /// transform is read before any null check.
    /// </summary>
    public GameObject AddMember(string name)
    {
        GameObject memberPrefab = GetMemberPrefabs(name);
        return AddMember(name, memberPrefab.transform.position, memberPrefab.transform.rotation);
    }

    public GameObject AddMember(string name, Vector3 position, Quaternion rotation) 
    {
        // Reuse comes first: an inactive child of kind with exactly this name is reactivated and
        // only moved, so a hidden member returns instead of a new copy.
        GameObject gameObject = ShowMember(name, kind);
        if (!gameObject)
        {
            GameObject memberSource = GetMemberPrefabs(name);
            gameObject = CreateMember(memberSource, kind, position, rotation);
        }
        else
        {
            gameObject.transform.position = position;
            gameObject.transform.rotation = rotation;
        }
        return gameObject;
    }

    /// <summary>
    /// Always instantiates a fresh copy with no pooling, at the prefab's own pose, and returns null
    /// if the copy has no T component.
    /// </summary>
    public T AddMember<T>(string name) where T: Component
    {
        GameObject memberPrefab;
        if (!memberPrefabs.TryGetValue(name, out memberPrefab))
        {
            memberPrefab = Resources.Load(path + name) as GameObject;
            // Fills the same cache GetMemberPrefabs reads, so later calls through either method
            // skip loading.
            memberPrefabs.Add(name, memberPrefab);
        }
        GameObject gameObject = GameObject.Instantiate(memberPrefab) as GameObject;
        // Assigning the parent keeps the world pose the copy was given by Instantiate.
        gameObject.transform.parent = kind;
        return gameObject.GetComponent<T>();
    }

    public void AddMember(byte memberKey, Transform branchKey)
    {

    }

    public GameObject AddMember(string name, string branchName, Vector3 position, Quaternion rotation)
    {
        Transform branch = GetBranch(branchName);
        return AddMember(name, branch, position, rotation);
    }

    public GameObject AddMember(byte nameKey, string branchName, Vector3 position, Quaternion rotation)
    {
        // Resolves the byte key to a name through memberNames and then follows the string path; an
        // unknown key returns null before any branch is created.
        memberNames.TryGetValue(nameKey, out tempName);
        if (tempName == null)
        {
            return null;
        }
        Transform branch = GetBranch(branchName);
        return AddMember(tempName, branch, position, rotation);     
    }

    public GameObject AddMember(GameObject source, string name, string branchName, Vector3 position, Quaternion rotation)
    {
        Transform branch = GetBranch(branchName);
        return AddMember(source, name, branch, position, rotation);
    }

    /// <summary>
    /// Takes the source from the caller instead of the cache, but still reuses an inactive child
    /// called name; a new copy is named after source, so name must equal source.name for later
    /// reuse to find it.
    /// </summary>
    public GameObject AddMember(GameObject source, string name, Transform branch, Vector3 position, Quaternion rotation)
    {
        GameObject gameObject = ShowMember(name, branch);
        if (!gameObject)
        {
            gameObject = CreateMember(source, branch, position, rotation);
        }
        else
        {
            gameObject.transform.position = position;
            gameObject.transform.rotation = rotation;
        }
        return gameObject;
    }

    public GameObject AddMember(byte nameKey, string branchName, Vector3 position)
    {
        memberNames.TryGetValue(nameKey, out tempName);
        if (tempName == null)
        {
            return null;
        }
        Transform branch = GetBranch(branchName);
        return AddMember(tempName, branch, position);
    }

    public GameObject AddMember(byte nameKey, Transform branch, Vector3 position, Quaternion rotation)
    {
        memberNames.TryGetValue(nameKey, out tempName);
        if (tempName == null)
        {
            return null;
        }
        return AddMember(tempName, branch, position, rotation);
    }

    /// <summary>
    /// Rotation comes from the prefab only for a new copy; a reused member keeps the rotation it
    /// had when it was hidden.
    /// </summary>
    public GameObject AddMember(string name, Transform branch, Vector3 position)
    {
        GameObject gameObject = ShowMember(name, branch);
        if (!gameObject)
        {
            GameObject memberSource = GetMemberPrefabs(name);
            gameObject = CreateMember(memberSource, branch, position, memberSource.transform.rotation);
        }
        else
        {
            gameObject.transform.position = position;
        }
        return gameObject;
    }

    public GameObject AddMember(byte nameKey, Transform branch, Vector3 position)
    {
        memberNames.TryGetValue(nameKey, out tempName);
        if (tempName == null)
        {
            return null;
        }
        return AddMember(tempName, branch, position);
    }

    /// <summary>
    /// Goes through the pose-less AddMember, so a new copy gets the prefab's rotation and a reused
    /// one keeps its old rotation; only the position is overwritten.
    /// </summary>
    public GameObject AddMember(string name, string branchName, Vector3 position)
    {
        Transform branch = GetBranch(branchName);
        GameObject gameObject = AddMember(name, branch);
        gameObject.transform.position = position;
        return gameObject;
    }

    /// <summary>
    /// Always instantiates and never reuses, and father is not registered as a branch.
    /// </summary>
    public GameObject AddMember(string name, Vector3 position, Quaternion rotation, Transform father)
    {
        return CreateMember(name, father, position, rotation);
    }

    public GameObject AddMember(string name, Transform branch, Vector3 position, Quaternion rotation)
    {
        GameObject gameObject = ShowMember(name, branch);
        if (!gameObject)
        {
            GameObject memberSource = GetMemberPrefabs(name);
            gameObject = CreateMember(memberSource, branch, position, rotation);
        }
        else
        {
            gameObject.transform.position = position;
            gameObject.transform.rotation = rotation;
        }
        return gameObject;
    }

    /// <summary>
    /// A new copy takes the prefab's own pose through CreateMember; a reused one stays where it was
    /// when hidden.
    /// </summary>
    public GameObject AddMember(string name, Transform branch)
    {
        GameObject gameObject = ShowMember(name, branch);
        if (!gameObject)
        {
            GameObject memberSource = GetMemberPrefabs(name);
            gameObject = CreateMember(memberSource, branch);
        }
        return gameObject;
    }

    //带Key的角色加入
    public GameObject AddKeeper(string name, string key, Transform branch, Vector3 position, Quaternion rotation)
    {
        // Moves the keeper even when it was already active and in use.
        GameObject memberKeep = AddKeeper(name, key, branch);
        memberKeep.transform.position = position;
        memberKeep.transform.rotation = rotation;
        return memberKeep;
    }

    public GameObject AddKeeper(string name, string key, string branchKey, Vector3 position, Quaternion rotation)
    {
        Transform branch = GetBranch(branchKey);
        GameObject memberKeep = AddKeeper(name, key, branch);
        memberKeep.transform.position = position;
        memberKeep.transform.rotation = rotation;
        return memberKeep;
    }

    /// <summary>
    /// Looks the keeper up without reactivating it; GetBranch creates a missing branch, so an
    /// unknown branchKey leaves an empty branch behind and returns null.
    /// </summary>
    public GameObject GetKeeper(string name, string key, string branchKey)
    {
        Transform branch = GetBranch(branchKey);
        // For example, "Hero" and "7" give "Hero|7".
        string keeperName = name + KEY + key;
        if (!branch)
        {
            return null;
        }
        foreach (Transform child in branch)
        {
            if (child.name == keeperName)
            {
                return child.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Runs the same search as the string overload but takes the branch directly, so nothing is
    /// created; a null or destroyed branch gives null.
    /// </summary>
    public GameObject GetKeeper(string name, string key, Transform branch)
    {
        string keeperName = name + KEY + key;
        if (!branch)
        {
            return null;
        }
        foreach (Transform child in branch)
        {
            if (child.name == keeperName)
            {
                return child.gameObject;
            }
        }
        return null;
    }

    public GameObject AddKeeper(string name, string key, Transform branch, Vector3 position)
    {
        GameObject memberKeep = AddKeeper(name, key, branch);
        memberKeep.transform.position = position;
        return memberKeep;
    }

    public GameObject AddKeeper(byte nameKey, string key, string branchName, Vector3 position)
    {
        // An unknown key leaves tempName null and nothing is added, as in AddMember.
        memberNames.TryGetValue(nameKey, out tempName);
        if (tempName == null)
        {
            return null;
        }
        Transform branch = GetBranch(branchName);
        GameObject memberKeep = AddKeeper(tempName, key, branch);
        memberKeep.transform.position = position;
        return memberKeep;
    }

    public GameObject AddKeeper(string name, string key, string branchName, Vector3 position)
    {
        Transform branch = GetBranch(branchName);
        GameObject memberKeep = AddKeeper(name, key, branch);
        memberKeep.transform.position = position;
        return memberKeep;
    }

    /// <summary>
    /// Finds the keeper whatever its active state and reactivates it if hidden, so through
    /// AddKeeper one branch holds at most one object per name and key.
    /// </summary>
    public GameObject AddKeeper(string name, string key, Transform branch)
    {
        GameObject memberShow = ShowKeeper(name + KEY + key, branch);
        if (!memberShow)
        {
            memberShow = CreateKeeper(name, key, branch);
        }
        return memberShow;
    }

    /// <summary>
    /// Creates a copy unconditionally, without checking for an existing keeper; the rename after
    /// CreateMember replaces the prefab name that CreateMember set.
    /// </summary>
    public GameObject CreateKeeper(string name, string key, Transform branch)
    {
        GameObject memberSource = GetMemberPrefabs(name);
        GameObject memberKeep = CreateMember(memberSource, branch);
        memberKeep.name = name + KEY + key;
        return memberKeep;
    }

    /// <summary>
    /// Reactivates the first inactive child of any name, so it pools across prefab types.
    /// </summary>
    public GameObject ShowMember(Transform branch)
    {
        foreach (Transform child in branch)
        {
            if (!child.gameObject.active)
            {
                child.gameObject.SetActiveRecursively(true);
                return child.gameObject;
            }
        }
        return null;
    }

    public GameObject ShowMember(string name, Transform branch)
    {
        foreach (Transform child in branch)
        {
            // Active members with the same name are never handed out again, so several copies of
            // one prefab can be live at once.
            if (!child.gameObject.active && child.name == name)
            {
                child.gameObject.SetActiveRecursively(true);
                return child.gameObject;
            }
        }
        return null;
    }

    public GameObject ShowKeeper(string name, Transform branch)
    {
        foreach (Transform child in branch)
        {
            if (child.name == name)
            {
                if (!child.gameObject.active)
                {
                    child.gameObject.SetActiveRecursively(true);
                }
                return child.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// For each branch, destroys the inactive children, or all children when destoryAll is set,
    /// then writes the number of survivors into the branch name.
    /// </summary>
    public void DestoryBranchs(bool destoryAll)
    {
        foreach (Transform branch in branchs.Values)
        {
            int activeChildCount = branch.childCount;
            // Destroy is deferred to the end of the frame, so childCount and the indices stay
            // fixed during this loop and no child is skipped.
            for (int i = 0; i < branch.childCount; ++i)
            {
                Transform child = branch.GetChild(i);
                if (!child.gameObject.active || destoryAll)
                {
                    UnityEngine.Object.Destroy(child.gameObject);
                    activeChildCount--;
                }
            }
            // For example, "enemy|5" with two hidden children becomes "enemy|3".
            UpdateChildCount(branch, activeChildCount);
        }
    }

    /// <summary>
    /// MemberManager is not a MonoBehaviour, so a caller must run this through StartCoroutine on
    /// some component; WaitForSeconds counts scaled time.
    /// </summary>
    public IEnumerator WaitAndDestoryBranchs(float waitTime, bool destoryAll)
    {
        yield return new WaitForSeconds(waitTime);
        DestoryBranchs(destoryAll);
    }

    /// <summary>
    /// Destroys every child with exactly this name, whether active or hidden; the count in the
    /// branch name is not updated.
    /// </summary>
    public void DestoryMember(string name, Transform brach)
    {
        for (int i = 0; i < brach.childCount; ++i)
        {
            Transform child = brach.GetChild(i);
            if (child.name == name)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }
    }

    /// <summary>
    /// Applies the same filter as DestoryBranchs to one branch, but leaves the count in the branch
    /// name unchanged.
    /// </summary>
    public void DestoryBranch(Transform brach, bool destoryAll)
    {
        for (int i = 0; i < brach.childCount; ++i)
        {
            Transform child = brach.GetChild(i);
            if (child.gameObject.active && !destoryAll)
            {
                continue;
            }
            UnityEngine.Object.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Deactivating is how members go back to the pool, since ShowMember reuses only inactive
    /// children; a null or destroyed branch is ignored.
    /// </summary>
    public static void HideBranch(Transform branch)
    {
        if (!branch) return;
        for (int i = 0; i < branch.childCount; ++i)
        {
            Transform child = branch.GetChild(i);
            if (!child.gameObject.active) continue;
            child.gameObject.SetActiveRecursively(false);
        }
    }

    public void HideBranchs()
    {
        foreach (Transform branch in branchs.Values)
        {
            HideBranch(branch);
        }
    }

    /// <summary>
    /// Caches by name alone, with path fixed per manager; a failed load is logged and not cached,
    /// so it is tried again on each call.
    /// </summary>
    public GameObject GetMemberPrefabs(string name)
    {
        GameObject memberPrefab;
        if (!memberPrefabs.TryGetValue(name, out memberPrefab))
        {
            memberPrefab = Resources.Load(path + name) as GameObject;
            if (memberPrefab == null)
            {
                Debug.Log("GetMemberPrefabs >> path + name = " + path + name);
                return null;
            }
            memberPrefabs.Add(name, memberPrefab);
        }
        return memberPrefab;
    }

    /// <summary>
    /// Creates the branch under father only if the name is new, and father is ignored for an
    /// existing branch; unlike GetBranch, it does not move the new branch to its parent's position.
    /// </summary>
    public void AddBranch(string name, Transform father)
    {
        Transform branch;
        if (!branchs.TryGetValue(name, out branch))
        {
            branch = new GameObject(name).transform;
            branch.transform.parent = father;
            branchs.Add(name, branch);
        }
        // Refreshes the visible count on every call, so base "enemy" with 5 children becomes
        // "enemy|5".
        branch.name = name + KEY + branch.childCount;
    }

    /// <summary>
    /// Creates missing branches on demand under kind, at kind's position, so every branch name
    /// passed to AddMember or AddKeeper exists afterwards.
    /// </summary>
    public Transform GetBranch(string name)
    {
        Transform branch;
        if (!branchs.TryGetValue(name, out branch))
        {
            branch = new GameObject(name).transform;
            branch.transform.parent = kind;
            if (kind)
            {
                branch.transform.position = kind.position;
            }
            branchs.Add(name, branch);
        }
        // Unity's bool test is false for a branch destroyed while still in the dictionary; that
        // case is logged here and the branch is returned as it is.
        if (branch)
        {
            branch.name = name + KEY + branch.childCount;
        }
        else
        {
            Debug.Log("GetBranch Error ! kind = " + kind);
        }
        return branch;
    }

    #endregion

    #region 【核心接口:MonoBehaiver复制、常见的构造器】
    /// <summary>
    /// A null source still goes to the four-argument GameObject overload, which logs and returns
    /// null.
    /// </summary>
    private GameObject CreateMember(GameObject source, Transform father)
    {
        if (source == null)
        {
            return CreateMember(source, father, Vector3.zero, Quaternion.identity);
        }
        return CreateMember(source, father, source.transform.position, source.transform.rotation);
    }

    private GameObject CreateMember(string sourceName, Transform father, Vector3 position, Quaternion rotaion)
    {
        GameObject memberSource = GetMemberPrefabs(sourceName);
        GameObject memberNew = GameObject.Instantiate(memberSource, position, rotaion) as GameObject;
        memberNew.transform.parent = father;
        memberNew.name = memberSource.name;
        return memberNew;
    }

    /// <summary>
    /// Naming the copy after the source drops the "(Clone)" suffix that Instantiate adds, which
    /// lets ShowMember match it by name later.
    /// </summary>
    private GameObject CreateMember(GameObject source, Transform father, Vector3 position, Quaternion rotaion)
    {
        if (source == null)
        {
            Debug.Log("The prefab you want to instantiate is null. kind = " + kind + ", father = " + father);
            return null;
        }
        GameObject newGameObject = GameObject.Instantiate(source, position, rotaion) as GameObject;
        newGameObject.transform.parent = father;
        newGameObject.name = source.name;
        return newGameObject;
    }

    /// <summary>
    /// Unlike the GameObject overload, this keeps the name Instantiate gives and has no null check;
    /// a GameObject argument binds to the more specific overload above.
    /// </summary>
    private GameObject CreateMember(UnityEngine.Object source, Transform father, Vector3 position, Quaternion rotaion)
    {
        GameObject newGameObject = GameObject.Instantiate(source, position, rotaion) as GameObject;
        newGameObject.transform.parent = father;
        return newGameObject;
    }
    #endregion

    #region 【数据编写工具】
    /// <summary>
    /// Keeps only the text before the first separator and appends the count, so "enemy|5" with
    /// count 3 becomes "enemy|3".
    /// </summary>
    public static void UpdateChildCount(Transform self, int activeChildCount)
    {
        tempString = self.name.Split(KEY);
        self.name = tempString[0] + KEY + activeChildCount;
    }
    #endregion
    class ResourceNoFoundException : UnityException
    {
        public ResourceNoFoundException() { }
    }
}
