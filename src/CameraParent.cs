/*
 * Puts its own transform and the inspector-set rotation child into static fields at Awake, for
 * CameraAnimation.Start to read.
 */
using UnityEngine;

public class CameraParent : MonoBehaviour {

    public static Transform cameraParentTransform;
    public static Transform camerasRotParent;

    public Transform camerasRotPublic;

    private void Awake()
    {
        cameraParentTransform = transform;
        camerasRotParent = camerasRotPublic;
    }
}
