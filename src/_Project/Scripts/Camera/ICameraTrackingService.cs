/*
 * Camera contract to focus on a point, follow a game object or stop following.
 */
using UnityEngine;

public interface ICameraTrackingService : IService, ITickable, IInitializable, IDestroyable
{
    void FocusOn(Vector3 target, CameraTrackingService.FocusDetails focusDetails = null);
    void Track(GameObject target, bool isCentered = false);
    void StopTracking();
}
