/*
 * xUnit tests drive PerLayerCulling on stub objects. Each test starts with layers 8 and 9 named
 * and console output captured, and Configured supplies a validated component with known distances.
 * The tests check entries and logged errors after OnValidate, gizmo draw calls read back from the
 * output, distances written to the camera and reset on destroy, and clamping to the clip planes.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using WeldeRo.PerLayerCameraCulling;
using Xunit;

public class PerLayerCullingTests
{
    /// <summary>
    /// The stub's Gizmos and Debug write to the console, so these writers collect the draw calls
    /// and errors that the tests compare.
    /// </summary>
    private readonly StringWriter output = new(), errors = new();

    public PerLayerCullingTests()
    {
        // The names are static, and xUnit builds a new instance for each test, so every test
        // resets them here.
        LayerMask.layerNames = new string[32];
        LayerMask.layerNames[8] = "Near";
        LayerMask.layerNames[9] = "Far";
        Console.SetOut(output);
        Console.SetError(errors);
    }

    private static PerLayerCulling Configured()
    {
        PerLayerCulling culling = new GameObject().AddComponent<Camera>().gameObject.AddComponent<PerLayerCulling>();
        culling.gameObject.SendMessage("OnValidate");
        // All layers start at 7, so untouched layers stand out from the ones the component writes.
        culling.MyCamera.layerCullDistances = Enumerable.Repeat(7f, 32).ToArray();
        // With multiplier 2, layer 8 (default 10) and layer 9 (own 3) are expected later at 20.01
        // and 6.01, that is 10×2 and 3×2 plus 0.01.
        culling.DefaultCullDistance = 10;
        culling.DistanceMultiplier = 2;
        culling.LayerCullInfoArray[0].UseDefaultCullDistance = true;
        culling.LayerCullInfoArray[1].CullDistance = 3;
        culling.LayerCullInfoArray[1].GizmoColor = new Color(1, 0, 0, 1);
        return culling;
    }

    [Fact]
    public void OnValidateKeepsOneEntryPerUserLayerAndLogsUnnamedLayers()
    {
        PerLayerCulling culling = Configured();
        // Layers 10 to 31 are unnamed, so one error is expected for each of them, 22 in all, and
        // none for layers 8 and 9.
        Assert.Equal(Enumerable.Range(10, 22).Select(layer => $"Layer {layer}!"),
            Regex.Matches(errors.ToString(), @"Layer \d+!").Select(match => match.Value));
        LayerMask.layerNames[9] = null;
        culling.UpdateLayerNames();
        // An unnamed layer is expected to give a null name, not the empty string that the stub's
        // LayerToName returns.
        Assert.Equal(new[] { "Near", null, null }, culling.LayerCullInfoArray.Take(3).Select(info => info.LayerName));
    }

    [Fact]
    public void GizmosDrawEachShownLayerOutToItsDistanceAndLeaveTheCameraAsItWas()
    {
        PerLayerCulling culling = Configured();
        Camera camera = culling.MyCamera;
        camera.transform.position = new Vector3(1, 2, 3);
        camera.layerCullSpherical = true;
        Array.ForEach(culling.LayerCullInfoArray, info => info.ShowGizmo = true);
        GameObject gameObject = culling.gameObject;
        gameObject.SendMessage("OnDrawGizmosSelected");
        culling.AlwaysShowGizmos = true;
        gameObject.SendMessage("OnDrawGizmos");
        culling.UseSphericalCulling = true;
        gameObject.SendMessage("OnDrawGizmosSelected");
        culling.enabled = false;
        gameObject.SendMessage("OnDrawGizmosSelected");
        gameObject.SendMessage("OnDrawGizmos");
        culling.AlwaysShowGizmos = false;
        gameObject.SendMessage("OnDrawGizmos");

        string Line(string call, string color, string at) => $"{call} RGBA({color}) TRS(({at}), (0, 0, 0, 1), (1, 1, 1))\n";
        // Layer 8 keeps the default color because only layer 9 is colored. Frustums are posed at
        // the camera, while spheres are centered on it under the identity matrix.
        string frustums = Line("DrawFrustum((0, 0, 0), 60, 20.01, 0.3, 1.7777778)", "0, 0, 0, 0", "1, 2, 3") +
            Line("DrawFrustum((0, 0, 0), 60, 6.01, 0.3, 1.7777778)", "1, 0, 0, 1", "1, 2, 3");
        Assert.Equal(frustums + frustums + Line("DrawWireSphere((1, 2, 3), 20.01)", "0, 0, 0, 0", "0, 0, 0") +
            Line("DrawWireSphere((1, 2, 3), 6.01)", "1, 0, 0, 1", "0, 0, 0"), output.ToString());
        // Drawing must leave the camera's distances and spherical flag as they were set.
        Assert.Equal(Enumerable.Repeat(7f, 32), camera.layerCullDistances);
        Assert.True(camera.layerCullSpherical);
    }

    [Fact]
    public void AppliedDistancesReachTheCameraAndDestroyingResetsIt()
    {
        PerLayerCulling culling = Configured();
        Camera camera = culling.MyCamera;
        culling.UseSphericalCulling = true;
        culling.ApplyCurrentSettings();
        // The range 7..11 covers layers 7 to 10, and only 8 and 9 change.
        Assert.Equal(new[] { 7, 20.01f, 6.01f, 7 }, camera.layerCullDistances[7..11]);
        Assert.True(camera.layerCullSpherical);
        UnityEngine.Object.DestroyImmediate(culling);
        // Destroying zeroes all 32 distances rather than restoring the earlier 7s.
        Assert.Equal(new float[32], camera.layerCullDistances);
        Assert.False(camera.layerCullSpherical);
    }

    [Fact]
    public void DistancesStayBetweenTheClipPlanesAndTakeTheDefaultOnlyWhereUsed()
    {
        PerLayerCulling culling = Configured();
        culling.DefaultCullDistance = 600;
        culling.LayerCullInfoArray[1].CullDistance = 0.05f;
        // With multiplier 2, 600 falls to 500 and 0.05 rises to 0.15, so the applied values of
        // 1000 and 0.3 meet the far and near planes.
        culling.ValidateAgainstNearClipPlane();
        culling.ValidateAgainstFarClipPlane();
        Assert.Equal(500, culling.DefaultCullDistance);
        Assert.Equal(new[] { 0.15f, 0.15f }, culling.LayerCullInfoArray.Take(2).Select(info => info.CullDistance));
        culling.UpdateForDefaultDistanceSetting();
        Assert.Equal(new[] { 500, 0.15f }, culling.LayerCullInfoArray.Take(2).Select(info => info.CullDistance));
    }
}
