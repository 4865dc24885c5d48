/*
 * Pans the main camera by moving its parent across the horizontal plane through the origin,
 * following where the pointer ray meets that plane. A hold start stores the first hit point. Each
 * move shifts the parent opposite to the hit delta, optionally clamped, then samples the hit again
 * from the moved camera.
 */
using UnityEngine;

public class CameraDragInputModule : IDraggable, IHoldPointerDown
{
    private Vector3 _lastPlanePos;
    private bool _withConstraints;
    private readonly Camera _camera;
    private readonly Transform _cameraParent;
    private readonly Plane _cameraDragPlane;
    private readonly InputSettings _inputSettings;

    public CameraDragInputModule(bool withConstraints = false)
    {
        _camera = Camera.main;
        _cameraParent = _camera.transform.parent;
        _cameraDragPlane = new Plane(Vector3.up, Vector3.zero);
        _withConstraints = withConstraints;
        _inputSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<InputSettings>();
    }

    public InputModulePriority Priority => InputModulePriority.CameraDrag;

    public GameObject GetGameObject()
    {
        return _camera.gameObject;
    }

    public bool OnHoldStarted(Vector2 mousePos)
    {
        _lastPlanePos = _camera.GetPointOnPlaneFromScreenPoint(_cameraDragPlane, mousePos);
        return true;
    }

    public void OnHoldMoving(Vector2 mousePos)
    {
        Vector3 currentPlanePos = _camera.GetPointOnPlaneFromScreenPoint(_cameraDragPlane, mousePos);
        Vector3 delta = currentPlanePos - _lastPlanePos;
        // Moving against the delta keeps the grabbed point under the pointer: a hit shift of +2 on
        // x moves the parent by -2, and height stays fixed.
        Vector3 newPos = _cameraParent.position - new Vector3(delta.x, 0, delta.z);

        if (_withConstraints)
        {
            newPos = _camera.ClampWithinGymBounds(newPos);
        }

        _cameraParent.position = newPos;
        // Sampled again because the camera has moved, so the next delta starts from the new view.
        _lastPlanePos = _camera.GetPointOnPlaneFromScreenPoint(_cameraDragPlane, mousePos);
    }

    public bool OnHoldEnded()
    {
        return true;
    }

    public float GetMinDragDistance()
    {
        return _inputSettings.MinDistCamDrag;
    }

    public DragDirections GetDragDirections()
    {
        return new DragDirections() { x = true, y = false, z = true };
    }
}
