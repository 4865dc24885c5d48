/*
 * Moves the camera's parent holder so that a world position appears at a chosen screen point,
 * either once with a tween or continuously while following an object. The constructor registers
 * for unscaled ticks, Init caches the main camera, its holder and two screen points, and Destroy
 * unregisters. Init must run before FocusOn, Track or Tick does any work. Focusing clears the
 * tracked object, so per-tick following does not fight the tween.
 */
using DG.Tweening;
using UnityEngine;
using System;

public class CameraTrackingService : ICameraTrackingService
{
    /// <summary>
    /// Kept so Destroy unregisters from the same time service the constructor registered with.
    /// </summary>
    private readonly ITimeService _timeService;

    private GameObject _trackedObject;
    private Camera _camera;
    private Transform _cameraHolder;
    /// <summary>
    /// Computed once in Init from the screen size at that moment.
    /// </summary>
    private Vector2 _middleOfScreen;
    private Vector2 _selectionPointOnScreen;
    private Vector2 _screenFocusPoint;

    private const float CAMERA_SPEED = 5f;

    public CameraTrackingService()
    {
        _timeService = Singleton<ServiceLocator>.Instance.GetService<ITimeService>();
        _timeService.RegisterForTick(this, TimeGroup.Unscaled);
    }

    public void Init()
    {
        _camera = Camera.main;
        _cameraHolder = _camera.transform.parent;
        _middleOfScreen = new Vector2(Screen.width / 2, Screen.height / 2);
        _selectionPointOnScreen = new Vector2(UIPositioner.HeightFactor * 387f, Screen.height / 2);
    }

    public void StopTracking()
    {
        _trackedObject = null;
    }

    public void FocusOn(Vector3 target, FocusDetails focusDetails = null)
    {
        _trackedObject = null;

        // The orthographic size is briefly set to the focus zoom so the translation is measured as
        // the view will look after zooming, then restored before any animation runs.
        float orthographicSize = _camera.orthographicSize;
        _camera.orthographicSize = FocuserSettings.FocusZoom;
        Vector3 translate = CalculateCameraTranslate(target, focusDetails == null ? _middleOfScreen : focusDetails.screenPos);
        Vector3 newPos = _cameraHolder.position + translate;
        Vector3 clampedPos = _camera.ClampWithinGymBounds(newPos);
        _camera.orthographicSize = orthographicSize;

        if (focusDetails != null && focusDetails.shouldZoomOut)
        {
            // The camera's first child must carry a Camera; it is zoomed alongside the main camera
            // so both keep the same scale.
            Camera camera3dUi = _camera.transform.GetChild(0).GetComponent<Camera>();

            // This zoom tween and the move below both ignore time scale, matching the unscaled
            // tick group.
            DOTween.To(
                () => _camera.orthographicSize,
                x =>
                {
                    _camera.orthographicSize = x;
                    camera3dUi.orthographicSize = x;
                },
                FocuserSettings.FocusZoom,
                0.3f).SetUpdate(isIndependentUpdate: true);
        }

        _cameraHolder.DOMove(clampedPos, 0.4f).SetUpdate(isIndependentUpdate: true).OnComplete(() =>
        {
            // The callback runs only after the 0.4 second move completes.
            if (focusDetails != null && focusDetails.execute != null)
            {
                focusDetails.execute();
            }
        });
    }

    public void Track(GameObject target, bool isCentered)
    {
        _trackedObject = target;
        _screenFocusPoint = isCentered ? _middleOfScreen : _selectionPointOnScreen;
    }

    public void Tick(float deltaTime)
    {
        if (_trackedObject == null)
        {
            return;
        }

        // Each tick closes the fraction CAMERA_SPEED * deltaTime of the remaining offset: at
        // deltaTime 0.02 that is 0.1, so 10% of the gap per tick, and Lerp clamps any fraction
        // above 1 to a direct snap.
        Vector3 translate = CalculateCameraTranslate(_trackedObject.transform.position, _screenFocusPoint);
        _cameraHolder.position = Vector3.Lerp(_cameraHolder.position, _cameraHolder.position + translate,
            CAMERA_SPEED * deltaTime);
    }

    public void Destroy()
    {
        _timeService.UnregisterFromTick(this, TimeGroup.Unscaled);
    }

    /// <summary>
    /// Intersects the ray through screenPoint with a horizontal plane at the target's height; the
    /// hit is what the camera currently shows at that screen point, so target minus hit is the
    /// shift that puts the target there. With no hit, zero is returned and the camera does not
    /// move.
    /// </summary>
    private Vector3 CalculateCameraTranslate(Vector3 position, Vector2 screenPoint)
    {
        float enter = 0f;
        Plane plane = new Plane(Vector3.up, position);
        Ray ray = _camera.ScreenPointToRay(screenPoint);

        if (plane.Raycast(ray, out enter))
        {
            Vector3 positionOnFarPlane = ray.GetPoint(enter);
            return position - positionOnFarPlane;
        }

        return Vector3.zero;
    }

    /// <summary>
    /// When FocusDetails is null, FocusOn centres the target on screen, skips the zoom tween and
    /// runs no callback.
    /// </summary>
    public class FocusDetails
    {
        public bool shouldZoomOut;
        public Vector2 screenPos;
        public Action execute;
    }
}
