/*
 * Resizes a box collider on each physics step to where the line from the main camera to this
 * object meets the target layer. The box is scaled by hit distance over object distance and
 * centred on the hit point. Awake finds a box on this object or a parent, or else adds one sized
 * to the mesh.
 */
using UnityEngine;

public class UniformPlane : MonoBehaviour
{
    #region 脚本参数
    #region 视口相关
    private static Camera mainCamera;
    public LayerMask targetLayer;
    private static RaycastHit rayhit;
    #endregion
    #region 碰撞器相关
    private BoxCollider armyCollider;
    /// <summary>
    /// The starting box size is kept, so each rescale starts from it instead of compounding.
    /// </summary>
    private Vector3 size;
    #endregion
    #endregion

    #region Unity 方法
    void Awake()
    {
        if (!mainCamera)
        {
            mainCamera = Camera.mainCamera;
        }
        armyCollider = Tool.GetComponentInFathers<BoxCollider>(transform);
        if (armyCollider)
        {
            size = armyCollider.size;
        }
        else
        {
            // Without a BoxCollider above, the object gets one of its mesh's size.
            MeshFilter mf = GetComponent<MeshFilter>();
            size = mf.mesh.bounds.size;
            armyCollider = gameObject.AddComponent<BoxCollider>();
        }
    }

    void FixedUpdate()
    {
        UpdateCollider();
    }
    #endregion

    #region 自定义方法
    private void UpdateCollider()
    {
        Vector3 cameraPos = mainCamera.transform.position;
        float oldDistance = Vector3.Distance(cameraPos, transform.position);
        float newDistance = 0;
        if (Physics.Raycast(cameraPos, transform.position - cameraPos, out rayhit, oldDistance, targetLayer.value))
        {
            newDistance = Vector3.Distance(cameraPos, rayhit.point);
        }
        else
        {
            Debug.Log("No cast target layer");
        }
        // With the object 20 away and the hit at 10, the box shrinks to half its stored size; with
        // no hit, newDistance stays 0 and the size becomes zero.
        armyCollider.size = size * newDistance / oldDistance;
        armyCollider.center = armyCollider.transform.InverseTransformPoint(rayhit.point);
    }
    #endregion
}
