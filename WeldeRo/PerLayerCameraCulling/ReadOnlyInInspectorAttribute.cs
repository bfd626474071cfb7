using UnityEngine;

namespace WeldeRo.PerLayerCameraCulling;

/// <summary>
/// Marks a field that the inspector shows but does not let the user edit.
/// </summary>
public class ReadOnlyInInspectorAttribute : PropertyAttribute
{
}
