// A plain stand-in for the Unity engine and editor, with only the members called: it renders nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public static void DestroyImmediate(Object obj)
    {
        // Only Components can be destroyed here, since any other Object, such as a GameObject,
        // fails the cast, whereas Unity destroys any Object.
        var component = (Component)obj;
        GameObject.Call(component, "OnDestroy");
        component.gameObject.components.Remove(component);
    }
}

public class GameObject : Object
{
    public Transform transform = new();
    internal List<Component> components = new();

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new() { gameObject = this };
        components.Add(component);
        // Only Awake runs here, while Unity also calls OnEnable on an enabled behaviour as it is
        // added.
        Call(component, "Awake");
        return component;
    }

    public void SendMessage(string methodName) => components.ToList().ForEach(component => Call(component, methodName));

    internal static void Call(Component component, string methodName) => component.GetType()
        .GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.components.OfType<T>().FirstOrDefault();
}

public class MonoBehaviour : Component { public bool enabled = true; }

public class Transform { public Vector3 position; public Quaternion rotation = new(0, 0, 0, 1); }

public class Camera : Component
{
    private float[] distances = new float[32];
    public float[] layerCullDistances { get => (float[])distances.Clone(); set => distances = (float[])value.Clone(); }
    public bool layerCullSpherical;
    public float nearClipPlane = 0.3f, farClipPlane = 1000, fieldOfView = 60, aspect = 16 / 9f;
}

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 one => new(1, 1, 1);
    public override string ToString() => (x, y, z).ToString();
}

public record struct Quaternion(float x, float y, float z, float w)
{
    public override string ToString() => (x, y, z, w).ToString();
}

public record struct Color(float r, float g, float b, float a)
{
    public override string ToString() => "RGBA" + (r, g, b, a);
}

public record struct Matrix4x4(Vector3 position, Quaternion rotation, Vector3 scale)
{
    public static Matrix4x4 identity => TRS(default, new(0, 0, 0, 1), Vector3.one);
    public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale) => new(position, rotation, scale);
    public override string ToString() => "TRS" + (position, rotation, scale);
}

public static class Mathf
{
    public static float Min(float a, float b) => Math.Min(a, b);
    /// <summary>
    /// An empty array throws here, while Unity's Mathf.Max returns 0.
    /// </summary>
    public static float Max(params float[] values) => values.Max();
}

public static class LayerMask
{
    public static string[] layerNames = new string[32];
    public static string LayerToName(int layer) => layerNames[layer] ?? "";
    public static int NameToLayer(string layerName) => layerName == null ? -1 : Array.IndexOf(layerNames, layerName);
}

public static class Debug
{
    public static void LogError(object message) => Console.Error.WriteLine(message);
}

public static class Gizmos
{
    public static Color color;
    public static Matrix4x4 matrix = Matrix4x4.identity;

    public static void DrawWireSphere(Vector3 center, float radius) => Draw($"DrawWireSphere({center}, {radius})");

    public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) =>
        Draw($"DrawFrustum({center}, {fov}, {maxRange}, {minRange}, {aspect})");

    private static void Draw(string call) => Console.WriteLine($"{call} {color} {matrix}");
}

public abstract class PropertyAttribute : Attribute { }

public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }

public class ExecuteAlways : Attribute { }

/// <summary>
/// The required type is ignored, while Unity adds that component when the attributed one is added.
/// </summary>
public class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }
