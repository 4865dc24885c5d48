/*
 * Turns a click into a move order for the selected regular customer. The click ray is intersected
 * with a horizontal plane at the current floor height, and a GoTo effect is played at the hit
 * point. That point then replaces the customer's current GoTo command. A click is refused when no
 * customer is selected or when the ray misses the plane.
 */
using EntitySelection;
using UnityEngine;

public class RegularGoToInputModule : IClickable
{
    readonly IEntitySelectionService _entitySelectionService;
    readonly IFloorService _floorService;
    IVFXService _vfxService;
    Vector3 _targetDestination;

    public RegularGoToInputModule()
    {
        _entitySelectionService = Singleton<ServiceLocator>.Instance.GetService<IEntitySelectionService>();
        _floorService = Singleton<ServiceLocator>.Instance.GetService<IFloorService>();
    }

    public InputModulePriority Priority
    {
        get
        {
            return InputModulePriority.RegularGoto;
        }
    }

    public GameObject GetGameObject()
    {
        return _entitySelectionService.SelectedRegularCustomer.gameObject;
    }

    public bool OnClick(Ray ray)
    {
        if (_entitySelectionService.SelectedRegularCustomer == null) return false;

        // _targetDestination is written by this check and read on the next line, so the two calls
        // must stay in this order.
        if (!CheckIfDestinationExists(ray)) return false;
        _entitySelectionService.SelectedRegularCustomer.RegularCommandExecutor.ReplaceGoTo(_targetDestination);
        return true;
    }

    bool CheckIfDestinationExists(Ray ray)
    {
        var distance = 0.0f;
        var floorPlane = new Plane();
        // Plane.Raycast returns false when the ray runs parallel to this upward-facing plane or
        // hits it only behind its origin.
        floorPlane.SetNormalAndPosition(Vector3.up, _floorService.GetCurrentFloorPosition());
        if (floorPlane.Raycast(ray, out distance))
        {
            _targetDestination = ray.GetPoint(distance);
            VfxService.Play(VFX.GoTo, _targetDestination);
            return true;
        }
        else
        {
            Debug.LogError("Couldn't determine click location");
            return false;
        }
    }

    IVFXService VfxService
    {
        get
        {
            // Looked up on first use and cached for later clicks.
            if (_vfxService == null) _vfxService = Singleton<ServiceLocator>.Instance.GetService<IVFXService>();
            return _vfxService;
        }
    }
}
