/*
 * Resets shared input state whenever a hold begins: it clears the selected entity view and stops
 * camera tracking. OnHoldStarted and OnHoldEnded both return false, and the stationary and moving
 * callbacks do nothing. It owns no GameObject.
 */
using EntitySelection;
using UnityEngine;

public class InputCleanUpModule : IHoldPointerStationary
{
    ICameraTrackingService _cameraTrackingService;
    IEntitySelectionService _entitySelectionService;

    /// <summary>
    /// Both services are resolved once, here, so they must already be registered with the
    /// ServiceLocator when this module is constructed.
    /// </summary>
    public InputCleanUpModule()
    {
        _cameraTrackingService = Singleton<ServiceLocator>.Instance.GetService<ICameraTrackingService>();
        _entitySelectionService = Singleton<ServiceLocator>.Instance.GetService<IEntitySelectionService>();
    }

    public InputModulePriority Priority
    {
        get {return InputModulePriority.InputCleanup; }
    }

    public GameObject GetGameObject()
    {
        return null;
    }

    /// <summary>
    /// Clears selection before stopping tracking.
    /// </summary>
    public bool OnHoldStarted(Vector2 mousePos)
    {
        _entitySelectionService.SelectedEntityView = null;
        _cameraTrackingService.StopTracking();
        return false;
    }

    public void OnHoldStationary()
    {
    }

    public void OnStationaryToMoving()
    {
    }

    public bool OnHoldEnded()
    {
        return false;
    }
}
