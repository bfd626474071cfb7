/*
 * Runs PerLayerCulling on the stub engine: it names layers 8 and 9, configures both entries,
 * applies the settings, prints their camera distances, draws the selected gizmos and prints again
 * after destroying the component.
 */
#:project ../Assembly-CSharp.csproj
using UnityEngine;
using WeldeRo.PerLayerCameraCulling;

LayerMask.layerNames[8] = "Terrain";
LayerMask.layerNames[9] = "Props";
var camera = new GameObject().AddComponent<Camera>();
var culling = camera.gameObject.AddComponent<PerLayerCulling>();
camera.gameObject.SendMessage("OnValidate");
culling.DefaultCullDistance = 200;
culling.DistanceMultiplier = 1.5f;
// Entries begin at layer 8, so these two are Terrain and Props.
var (terrain, props) = (culling.LayerCullInfoArray[0], culling.LayerCullInfoArray[1]);
terrain.UseDefaultCullDistance = terrain.ShowGizmo = props.ShowGizmo = true;
terrain.GizmoColor = new Color(0, 1, 0, 1);
props.CullDistance = 0.1f;
props.GizmoColor = new Color(1, 0, 0, 1);
culling.ValidateAgainstNearClipPlane();
culling.UpdateForDefaultDistanceSetting();
culling.ApplyCurrentSettings();
Print("Applied");
camera.gameObject.SendMessage("OnDrawGizmosSelected");
UnityEngine.Object.DestroyImmediate(culling);
Print("Reset");

void Print(string when) => Console.WriteLine($"{when}: Terrain {camera.layerCullDistances[8]}, Props {camera.layerCullDistances[9]}");
