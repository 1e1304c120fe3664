/*
 * Records the object's local scale in Awake and rescales relative to it, so repeated SetScale
 * calls do not compound.
 */
using UnityEngine;


public class ResourceObject : MonoBehaviour
{
    protected Vector3 defaultScale;

    void Awake()
    {
        defaultScale = this.transform.localScale;
    }

    /// <summary>
    /// 相对于原始缩放的缩放关系
    /// </summary>
    public void SetScale(float scale)
    {
        // Detaching makes localScale equal the world scale, and reattaching keeps that world
        // scale, so the result is defaultScale times scale whatever the parent's scale: default 1
        // and scale 2 under a 0.5 parent end at local 4.
        Transform originalFather = this.transform.parent;
        this.transform.parent = null;
        this.transform.localScale = defaultScale * scale;
        this.transform.parent = originalFather;
    }

    /// <summary>
    /// 相对于原始缩放的缩放关系
    /// </summary>
    public void SetScale(float x, float y, float z)
    {
        Transform originalFather = this.transform.parent;
        this.transform.parent = null;
        this.transform.localScale = new Vector3(defaultScale.x * x, defaultScale.y * y, defaultScale.z * z);
        this.transform.parent = originalFather;
    }

    public static void SetScale(GameObject resource, float scale)
    {
        ResourceObject memberSetting = resource.GetComponent<ResourceObject>();
        if (!memberSetting)
        {
            return;
        }
        memberSetting.SetScale(scale);
    }
}
