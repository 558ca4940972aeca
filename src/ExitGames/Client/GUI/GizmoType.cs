/*
 * Names four gizmo shapes: wire and solid spheres and cubes.
 */
namespace ExitGames.Client.GUI
{
    using UnityEngine;


    public enum GizmoType
    {
       WireSphere, Sphere, WireCube, Cube
    }
}
