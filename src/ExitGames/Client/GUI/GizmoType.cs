/*
 * Selects the shape a gizmo is drawn as: solid or wire cube or sphere.
 */
namespace ExitGames.Client.GUI
{
    public enum GizmoType
    {
        Cube,
        Sphere,
        WireCube,
        WireSphere
    }
}
