using System;
using UnityEngine;

namespace WeldeRo.PerLayerCameraCulling;

/// <summary>
/// Allows for overriding per-layer culling distances on each camera.
/// </summary>
[ExecuteAlways]
[RequireComponent(typeof(Camera))]
public partial class PerLayerCulling : MonoBehaviour
{
    [Tooltip("Distance used when UseDefaultCullDistance is true.\nWARNING: Currently uses camera.GetLayerCullDistance(layerIndex) during Awake(), which could return something other than expected.")]
    [GreaterThanFloat(0f)]
    public float DefaultCullDistance;

    [Tooltip("Per-layer cull distances are multiplied by this value.")]
    [GreaterThanFloat(0f)]
    public float DistanceMultiplier;

    [Tooltip("If enabled, culling is performed based on a radius around the camera (sphere) rather than according to the axes of the camera.")]
    public bool UseSphericalCulling;

    [Tooltip("If enabled, gizmos are always drawn for each layer, otherwise only drawn if the layer is enabled.")]
    public bool AlwaysShowGizmos;

    [Tooltip("Stores a entry of info about each layer that uses the Unity 'User Layers'. (Layer index >= 8)\nSet UseDefaultCullerDistance to false and entry a different CullDistance to change this from the default setting.")]
    public LayerCullInfo[] LayerCullInfoArray;

    [NonSerialized] private Camera _myCamera;
    public Camera MyCamera => _myCamera ??= GetComponent<Camera>();

    public const int NUMBER_OF_UNITY_LAYERS = 32;

    // Create a frustum offset to avoid issues for when a layers cull distance is 0.
    public const float NON_ZERO_OFFSET = 0.01f;

    private void Awake()
    {
        ApplyCurrentSettings();
    }

    private void OnDestroy()
    {
        ResetAllToDefault();
    }

    private void OnValidate()
    {
        TriggerUpdate();
    }

    private void OnDrawGizmosSelected()
    {
        if (enabled)
        {
            DrawGizmos();
        }
    }

    private void OnDrawGizmos()
    {
        if (AlwaysShowGizmos && enabled)
        {
            DrawGizmos();
        }
    }

    public void TriggerUpdate()
    {
#if UNITY_EDITOR
        ValidateAll();
#endif
    }

    private void DrawGizmos()
    {
        if (MyCamera == null || LayerCullInfoArray == null)
        {
            return;
        }

#if UNITY_EDITOR
        Camera cam = MyCamera;

        Vector3 camPos = cam.transform.position;

        // Draw custom layer culling distance
        for (int i = 0; i < LayerCullInfoArray.Length; i++)
        {
            LayerCullInfo cullInfo = LayerCullInfoArray[i];

            if (cullInfo.ShowGizmo)
            {
                int layer = LayerMask.NameToLayer(cullInfo.LayerName);
                if (layer == -1)
                {
                    continue;
                }

                float cullDistance = GetCullDistance(cullInfo);

                float[] distances = new float[NUMBER_OF_UNITY_LAYERS];
                distances[layer] = cullDistance;
                float[] originalDistances = cam.layerCullDistances;

                // Reset distance values
                cam.layerCullDistances = distances;

                if (UseSphericalCulling)
                {
                    bool originalSpherical = cam.layerCullSpherical;
                    cam.layerCullSpherical = true;
                    DrawWireSphere(cam, camPos, cullDistance, cullInfo.GizmoColor);
                    cam.layerCullSpherical = originalSpherical;
                }
                else
                {
                    DrawCuller(cam, camPos, cullInfo.GizmoColor);
                }

                // Reset distance values
                cam.layerCullDistances = originalDistances;
            }
        }
#endif
    }

    private void ValidateAll()
    {
        if (MyCamera == null)
        {
            return;
        }

        ValidateLayerCullInfoArray();
    }

    private void ValidateLayerCullInfoArray()
    {
        for (int i = 0; LayerCullInfoArray != null && i < LayerCullInfoArray.Length; i++)
        {
            if (LayerCullInfoArray[i] != null)
            {
                LayerCullInfoArray[i].LayerName = null;
            }
        }

        const int MAX_CUSTOM_LAYERS = 24;

        if (LayerCullInfoArray == null || LayerCullInfoArray.Length != MAX_CUSTOM_LAYERS)
        {
            LayerCullInfoArray = new LayerCullInfo[MAX_CUSTOM_LAYERS];
        }

        for (int i = 0; i < LayerCullInfoArray.Length; i++)
        {
            LayerCullInfo cullInfo = LayerCullInfoArray[i];
            if (cullInfo == null)
            {
                cullInfo = new LayerCullInfo();
                LayerCullInfoArray[i] = cullInfo;
            }

            int unityLayerIndex = i + 8; // Works by default as across all projects the first 8 layers are reserved and thus won't conflict with custom layers
            string layerName = LayerMask.LayerToName(unityLayerIndex);
            if (!string.IsNullOrEmpty(layerName))
            {
                cullInfo.LayerName = layerName;
            }
            else
            {
                Debug.LogError($"[PerLayerCulling] Unable to find Unity Layer {unityLayerIndex}! \nTry checking layers in Project Settings");
            }
        }
    }

    private float GetCullDistance(LayerCullInfo cullInfo)
    {
        return (cullInfo.UseDefaultCullDistance ? DefaultCullDistance : cullInfo.CullDistance) * DistanceMultiplier;
    }

    public void UpdateLayerNames()
    {
        ValidateLayerCullInfoArray();
    }

    public void ValidateAgainstNearClipPlane()
    {
        ClampToClipPlane(MyCamera.nearClipPlane, true);
    }

    public void ValidateAgainstFarClipPlane()
    {
        ClampToClipPlane(MyCamera.farClipPlane, false);
    }

    private void ClampToClipPlane(float clipPlane, bool raise)
    {
        float limit = clipPlane / DistanceMultiplier;
        float Clamp(float distance) => raise ? Mathf.Max(distance, limit) : Mathf.Min(distance, limit);

        DefaultCullDistance = Clamp(DefaultCullDistance);
        foreach (LayerCullInfo cullInfo in LayerCullInfoArray)
        {
            cullInfo.CullDistance = Clamp(cullInfo.CullDistance);
        }
    }

    public void UpdateForDefaultDistanceSetting()
    {
        foreach (LayerCullInfo cullInfo in LayerCullInfoArray)
        {
            if (cullInfo.UseDefaultCullDistance)
            {
                cullInfo.CullDistance = DefaultCullDistance;
            }
        }
    }

    public void ApplyCurrentSettings()
    {
        if (MyCamera == null || LayerCullInfoArray == null)
        {
            return;
        }

        float[] distances = MyCamera.layerCullDistances;
        foreach (LayerCullInfo cullInfo in LayerCullInfoArray)
        {
            int layer = LayerMask.NameToLayer(cullInfo.LayerName);
            if (layer != -1)
            {
                distances[layer] = GetCullDistance(cullInfo) + NON_ZERO_OFFSET;
            }
        }

        MyCamera.layerCullDistances = distances;
        MyCamera.layerCullSpherical = UseSphericalCulling;
    }

    public void ResetAllToDefault()
    {
        MyCamera.layerCullDistances = new float[NUMBER_OF_UNITY_LAYERS];
        MyCamera.layerCullSpherical = false;
    }

    /// <summary>
    /// Culling settings for a single Unity Layer.
    /// </summary>
    [Serializable]
    public class LayerCullInfo
    {
        /// <summary>
        /// Name of the Unity Layer.
        /// Despite serializing, this is auto-set via ValidateLayerCullInfoArray so there is no need to modify.
        /// </summary>
        [Tooltip("LayerName can't be modified, the string is used to find the Unity Layer and thus should match one on the LayerManager.")]
        [ReadOnlyInInspector] public string LayerName;

        /// <summary>
        /// If true, instead of the CullDistance the DefaultCullDistance variable is set/used.
        /// </summary>
        [Tooltip("If true Culling Distance above is ignored and a default one is used (assigned one). If false, the culling distance above is used.")]
        public bool UseDefaultCullDistance;

        /// <summary>
        /// The distance used for this layer when not using the Default Distance.
        /// </summary>
        [Tooltip("This distance is used when UseDefaultCullDistance is false.")]
        [GreaterThanFloat(0f)] public float CullDistance;

        [Tooltip("If a gizmo of the culling should be shown or not.")]
        public bool ShowGizmo;

        [Tooltip("Color of the gizmo for showing the culldistance.")]
        public Color GizmoColor;
    }
}
