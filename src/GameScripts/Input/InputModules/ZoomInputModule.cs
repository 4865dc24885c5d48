/*
 * Zooms the orthographic main camera with a pinch and copies the size onto a camera on its first
 * child when there is one. Limits and speed come from InputSettings. Each move changes the size in
 * proportion to how much the finger distance changed since the previous move.
 */
using UnityEngine;

public class ZoomInputModule : IPinchable
{
    readonly Camera _camera;
    readonly Camera _ui3dCamera;
    float _initDist;
    readonly float _androidZoomSpeed;
    readonly float _minSize;
    readonly float _maxSize;

    public ZoomInputModule()
    {
        _camera = Camera.main;
        var ui3dTransform = _camera.transform.GetChild(0);
        if (ui3dTransform != null)
        {
            _ui3dCamera = ui3dTransform.GetComponent<Camera>();
        }
        var inputSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<InputSettings>();
        _minSize = inputSettings.MinViewSize;
        _maxSize = inputSettings.MaxViewSize;
        _androidZoomSpeed = inputSettings.AndroidZoomSpeed;
    }

    public InputModulePriority Priority
    {
        get
        {
            return InputModulePriority.CameraZoom;
        }
    }

    public GameObject GetGameObject()
    {
        return _camera.gameObject;
    }

    public void OnPinchBegin(Vector2 mousePos1, Vector2 mousePos2)
    {
        _initDist = (mousePos1 - mousePos2).magnitude;
    }

    public void OnPinchMove(Vector2 mousePos1, Vector2 mousePos2)
    {
        var cameraSize = _camera.orthographicSize;
        var currentDist = (mousePos1 - mousePos2).magnitude;
        // Fingers moving together give a positive delta and a larger size, which zooms out.
        // Example: a distance going from 200 to 180 at speed 0.05 adds 1.
        var deltaDist = _initDist - currentDist;
        deltaDist *= _androidZoomSpeed;

        // A change applies only when the size is not already at or past the limit it moves toward,
        // and the result is clamped to MinViewSize or MaxViewSize.
        if(deltaDist < 0 && cameraSize > _minSize)
        {
            cameraSize += deltaDist;
            if (cameraSize < _minSize)
            {
                cameraSize = _minSize;
            }
        }
        else if (deltaDist > 0 && cameraSize < _maxSize)
        {
            cameraSize += deltaDist;
            if (cameraSize > _maxSize)
            {
                cameraSize = _maxSize;
            }
        }
        // Reset on every move so the next delta is incremental rather than measured from the pinch
        // start.
        _initDist = currentDist;
        _camera.orthographicSize = cameraSize;

        if (_ui3dCamera != null)
        {
            _ui3dCamera.orthographicSize = cameraSize;
        }
    }

    public void OnPinchEnd()
    {
    }
}
