/*
 * Draws culling gizmos through the shared Gizmos color and matrix: a wire sphere around the camera
 * at a cull distance, or a frustum posed at the camera that reaches its largest per-layer cull
 * distance, after which the matrix goes back to identity.
 */
using UnityEngine;

namespace WeldeRo.PerLayerCameraCulling;

public partial class PerLayerCulling
{
    private void DrawWireSphere(Camera cam, Vector3 camPos, float cullDistance, Color color)
    {
        Gizmos.color = color;
        Gizmos.DrawWireSphere(camPos, cullDistance + NON_ZERO_OFFSET);
    }

    private void DrawCuller(Camera cam, Vector3 camPos, Color color)
    {
        Gizmos.color = color;
        Gizmos.matrix = Matrix4x4.TRS(camPos, cam.transform.rotation, Vector3.one);
        Gizmos.DrawFrustum(default, cam.fieldOfView, Mathf.Max(cam.layerCullDistances) + NON_ZERO_OFFSET,
            cam.nearClipPlane, cam.aspect);
        Gizmos.matrix = Matrix4x4.identity;
    }
}
