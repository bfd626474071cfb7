using UnityEngine;

namespace WeldeRo.PerLayerCameraCulling;

/// <summary>
/// Marks a float field whose value must stay above the given one in the inspector.
/// </summary>
public class GreaterThanFloatAttribute : PropertyAttribute
{
    public readonly float Value;

    public GreaterThanFloatAttribute(float value)
    {
        Value = value;
    }
}
