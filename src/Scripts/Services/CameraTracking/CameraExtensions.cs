/*
 * Camera helpers for picking a world point under a screen position, finding the ground point at
 * screen centre, and clamping a camera holder position to the gym area widened by configured
 * offsets.
 */
using UnityEngine;

public static class CameraExtensions
{
    public static Vector3 GetPointOnPlaneFromScreenPoint(this Camera camera, Plane plane, Vector2 screenPos)
    {
        Ray ray = camera.ScreenPointToRay(screenPos);
        float enter;
        // The point is taken at whatever distance Raycast writes to enter; the bool it returns is
        // not used.
        plane.Raycast(ray, out enter);
        return ray.GetPoint(enter);
    }

    public static Vector3 GetPositionAtMiddleOfCamera(this Camera camera)
    {
        // Projects the screen centre onto the y = 0 plane and rounds x and z to whole units.
        Vector3 point = camera.GetPointOnPlaneFromScreenPoint(new Plane(Vector3.up, Vector3.zero), new Vector2(Screen.width / 2f, Screen.height / 2f));
        return new Vector3(Mathf.Round(point.x), 0f, Mathf.Round(point.z));
    }

    public static Vector3 ClampWithinGymBounds(this Camera camera, Vector3 holderPos)
    {
        var locator = Singleton<ServiceLocator>.Instance;
        SizeBounds gym = locator.GetService<IGymService>().GymBounds;
        SizeBounds offset = locator.GetService<ISettingsService>().Load<GymSettings>().CameraBoundsOffset;
        // Bounds store the minimum in x and the maximum in y. A gym of 0 to 20 with an offset of
        // -2 to 2 clamps x to the range -2 to 22.
        holderPos.x = Mathf.Clamp(holderPos.x, gym.Xbound.x + offset.Xbound.x, gym.Xbound.y + offset.Xbound.y);
        holderPos.z = Mathf.Clamp(holderPos.z, gym.Zbound.x + offset.Zbound.x, gym.Zbound.y + offset.Zbound.y);
        return holderPos;
    }
}
