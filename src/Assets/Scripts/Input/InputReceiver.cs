/*
 * Turns Unity touch input into click, hold, drag and pinch callbacks on input modules, once per
 * unscaled tick. AndroidTick reads the touch count and phases and routes them through
 * OnPointerDown, OnPointerHold, OnPointerUp/OnClick and the pinch methods. These methods share
 * gesture state across frames, such as _pointerDownStarted, _holdStarted and the chosen holds.
 * Modules come from the colliders hit by a ray from the touch, tried highest priority first, plus
 * non-object modules taken from InputReceiverSettings. While the focus service reports a target,
 * only modules on that object are used and non-object modules are left out.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class InputReceiver : IInputReceiver, ITickable, IDestroyable, ILateInitializable
{
    private readonly ITimeService _timeService;
    private readonly InputReceiverSettings _defaultInputReceiverSettings;
    
    /// <summary>
    /// Scratch lists refilled on every pointer-down or click; _objectClickables holds one hit
    /// object's clickables while they are sorted.
    /// </summary>
    private readonly List<IClickable> _currentClickables;
    private readonly List<IClickable> _objectClickables;
    private readonly List<IHoldPointerStationary> _currentStationaryHolds;
    private readonly List<IDraggable> _currentMovingHolds;

    /// <summary>
    /// Plane that touch positions are projected onto to measure drag distance; SwitchInputCamera
    /// replaces it and RestoreDefaults puts the default back.
    /// </summary>
    private Plane _cameraDragPlane;
    private readonly Plane _defaultCameraDragPlane;
    private Camera _camera;

    private List<IClickable> _clickableNonObjects;
    private List<IHoldPointerStationary> _stationaryNonObjects;
    private List<IDraggable> _draggableNonObjects;
    private List<IPinchable> _pinchableNonObjects;

    /// <summary>
    /// ChooseHold picks at most one of each per gesture; the stationary one is cleared once the
    /// drag distance is reached.
    /// </summary>
    private IHoldPointerStationary _chosenStationaryHold;
    private IDraggable _chosenMovingHold;

    private Tutorial.IFocusService _focusService;
    
    // Etapas do pointer:
    //  down: o pointer é pressionado, mas não pode ser reconhecido ainda se é um swipe/drag ou um clique curto
    //  hold: o pointer permaneceu em cima de um item e nao foi para cima antes de dar trigger
    //      hold stationary: o pointer não se movimentou, aguardando o moving para acontecer
    //      hold moving: o pointer andou até um ponto maior que o minimo do drag
    //  up: o pointer foi levantado depois de ter trigger no down
    private bool _pointerDownStarted;
    /// <summary>
    /// _holdStarted is set only when some module accepted OnHoldStarted; _clickStarted marks a
    /// single-touch gesture that already had its down event, so later frames get hold updates
    /// instead of another down.
    /// </summary>
    private bool _holdStarted;
    private bool _pinchStarted;
    private bool _clickStarted;

    private bool _dragDistanceReached;
    private float _draggableDragDistance;
    /// <summary>
    /// Drag origin on the drag plane, captured when a hold starts and never moved afterwards, so
    /// drag distance is measured from the starting point.
    /// </summary>
    private Vector3 _lastPlanePos;
    private Vector2 _initPointerPos;

    /// <summary>
    /// Set when a second touch starts a pinch; it stops the remaining finger's release from firing
    /// OnPointerUp until every touch has lifted.
    /// </summary>
    private bool _androidSecondTouchUsed;

    public InputReceiver(InputReceiverSettings inputReceiverSettings)
    {
        _camera = Camera.main;
        
        _defaultInputReceiverSettings = inputReceiverSettings;
        _currentClickables = new List<IClickable>();
        _objectClickables = new List<IClickable>();
        _currentStationaryHolds = new List<IHoldPointerStationary>();
        _currentMovingHolds = new List<IDraggable>();

        // Normal up through the origin gives the horizontal plane at y = 0, also kept as the
        // default for RestoreDefaults.
        _cameraDragPlane = _defaultCameraDragPlane = new Plane(Vector3.up, Vector3.zero);

        LoadInputModules(inputReceiverSettings);
        _timeService = ServiceLocator.Instance.GetService<ITimeService>();
        // Registered in the Unscaled group; Destroy unregisters from the same group.
        _timeService.RegisterForTick(this, TimeGroup.Unscaled);
    }

    public void LateInit()
    {
        // Until this runs _focusService is null, IsThereAFocusTarget returns false and no focus
        // filtering happens.
        _focusService = ServiceLocator.Instance.GetService<Tutorial.IFocusService>();
    }

    public bool DisablePhysicalInput { get; set; }

    public void Destroy()
    {
        _timeService.UnregisterFromTick(this, TimeGroup.Unscaled);
    }

    public void Tick(float deltaTime)
    {
        // activeSelf checks only the camera's own GameObject, not its parents; while skipped,
        // gesture flags keep their values.
        if (!_camera.gameObject.activeSelf || DisablePhysicalInput)
            return;

        AndroidTick(deltaTime);
    }

    public Camera GetCamera()
    {
        return _camera;
    }

    public Plane GetDragPlane()
    {
        return _cameraDragPlane;
    }

    public void SwitchInputCamera(Camera newCamera)
    {
        _camera = newCamera;
        // The normal faces back toward the camera and the plane sits one unit in front of it,
        // since transform.forward is a unit vector, so drags are measured parallel to the view.
        _cameraDragPlane = new Plane(-newCamera.transform.forward, newCamera.transform.position + newCamera.transform.forward);
    }

    public void SwitchModules(InputReceiverSettings newInputReceiverSettings)
    {
        LoadInputModules(newInputReceiverSettings);
    }

    public void RestoreDefaults()
    {
        // Camera.main is looked up again rather than reusing the camera cached at construction.
        LoadInputModules(_defaultInputReceiverSettings);
        _camera = Camera.main;
        _cameraDragPlane = _defaultCameraDragPlane;
    }

    private void LoadInputModules(InputReceiverSettings inputReceiverSettings)
    {
        // Null lists become empty ones so the loops need no null checks; non-null lists are kept
        // by reference, so later changes to them show up here.
        _stationaryNonObjects = inputReceiverSettings.StationaryNonObjects ?? new List<IHoldPointerStationary>();
        _draggableNonObjects = inputReceiverSettings.DraggableNonObjects ?? new List<IDraggable>();
        _clickableNonObjects = inputReceiverSettings.ClickableNonObjects ?? new List<IClickable>();
        _pinchableNonObjects = inputReceiverSettings.PinchableNonObjects ?? new List<IPinchable>();
    }

    private Vector2 GetClickScreenLocation(int touchIndex)
    {
        // Throws unless at least touchIndex + 1 touches are active; every caller runs inside a
        // touch-count check in AndroidTick.
        return Input.touches[touchIndex].position;
    }

    #region Pointer events

    // Pinch handling
    private bool IsPointerOverUI()
    {
        // True if any active touch, not only the first, is over a UI element.
        for (var i = 0; i < Input.touchCount; i++)
        {
            if (EventSystem.current.IsPointerOverGameObject(Input.touches[i].fingerId))
            {
                return true;
            }
        }
        return false;
    }
    private void OnPinchBegin()
    {
        // When skipped here AndroidTick still sets _pinchStarted, so OnPinchMove and OnPinchEnd
        // still run for this pinch.
        if (IsThereAFocusTarget())
            return;

        if (_pinchableNonObjects.Count == 0)
            return;

        var firstTouchPos = GetClickScreenLocation(0);
        var secondTouchPos = GetClickScreenLocation(1);

        foreach (var pinchable in _pinchableNonObjects)
        {
            pinchable.OnPinchBegin(firstTouchPos, secondTouchPos);
        }
    }
    private void OnPinchMove()
    {
        // A focus target that appears mid-pinch ends the pinch at once, and clearing _pinchStarted
        // keeps AndroidTick from ending it a second time.
        if (IsThereAFocusTarget())
        {
            _pinchStarted = false;
            OnPinchEnd();
            return;
        }

        var firstTouchPos = GetClickScreenLocation(0);
        var secondTouchPos = GetClickScreenLocation(1);

        foreach (var pinchable in _pinchableNonObjects)
        {
            pinchable.OnPinchMove(firstTouchPos, secondTouchPos);
        }
    }
    private void OnPinchEnd()
    {
        foreach (var pinchable in _pinchableNonObjects)
        {
            pinchable.OnPinchEnd();
        }
    }

    private void OnPointerDown()
    {
        _initPointerPos = GetClickScreenLocation(0);
        // The Vector2 becomes a Vector3 with z = 0; the ray then follows the camera's forward
        // direction from that world point.
        Vector3 worldPos = _camera.ScreenToWorldPoint(_initPointerPos);
        Ray ray = new Ray(worldPos, _camera.transform.forward);
        // Every hit, nearest first, so modules on nearer objects are collected ahead of farther
        // ones.
        RaycastHit[] hits = Physics.RaycastAll(ray, float.MaxValue).OrderBy(h => h.distance).ToArray();

        // Per-gesture state is reset so nothing from the previous touch carries over.
        _pointerDownStarted = true;
        _currentStationaryHolds.Clear();
        _currentMovingHolds.Clear();

        _chosenMovingHold = null;
        _chosenStationaryHold = null;

        _holdStarted = false;
        _dragDistanceReached = false;
        
        var isThereAFocusTarget = IsThereAFocusTarget();

        for (var i = 0; i < hits.Length; i++)
        {
            var holdPointerDowns = hits[i].collider.GetComponents<IHoldPointerDown>();

            foreach (var holdObject in holdPointerDowns)
            {
                if (holdObject == null)
                    continue;
                
                if (holdObject.Priority == InputModulePriority.Null)
                    continue;


                // One component can be both stationary and draggable and then lands in both lists.
                // Under a focus target a stationary module stays only if it sits on the target or
                // has InputCleanup priority, while a draggable must sit on the target.
                if (holdObject is IHoldPointerStationary stationaryModule)
                {
                    if (isThereAFocusTarget)
                    {
                        if (_focusService.GetFocusTarget() != stationaryModule.GetGameObject() &&
                            stationaryModule.Priority != InputModulePriority.InputCleanup)
                            continue;
                    }
                    _currentStationaryHolds.Add(stationaryModule);
                } 
                    
                if (holdObject is IDraggable draggableModule) 
                {
                    if (isThereAFocusTarget)
                    {
                        if (_focusService.GetFocusTarget() != draggableModule.GetGameObject())
                            continue;
                    }
                    _currentMovingHolds.Add(draggableModule);
                }
            }
        }

        // Non-object modules are appended after the hit modules, but ChooseHold reorders the whole
        // list by priority.
        if (!isThereAFocusTarget)
        {
            foreach (var stationaryNonObject in _stationaryNonObjects)
            {
                _currentStationaryHolds.Add(stationaryNonObject);
            }

            foreach (var draggableNonObject in _draggableNonObjects)
            {
                _currentMovingHolds.Add(draggableNonObject);
            }
        }

        // Stationary first, then moving; each list can yield one hold, so both may be chosen for
        // the same gesture.
        ChooseHold(_currentStationaryHolds.Cast<IHoldPointerDown>().ToList(), true);
        ChooseHold(_currentMovingHolds.Cast<IHoldPointerDown>().ToList(), false);
    }

    private void OnPointerHold()
    {
        if (!_pointerDownStarted)
            return;

        // Nothing to update unless a hold was accepted at pointer-down and no focus target exists
        // now.
        if ((_chosenStationaryHold == null && _chosenMovingHold == null) || !_holdStarted || IsThereAFocusTarget())
            return;

        // A stationary hold takes precedence. After it switches to moving it is cleared, so later
        // frames take the else branch with _dragDistanceReached already true; with no moving hold
        // the early return above stops updates.
        if (_chosenStationaryHold != null)
        {
            OnPointerHoldStationary();
        }
        else
        {
            if (_dragDistanceReached)
            {
                OnPointerHoldMoving();
            }
            else
            {
                UpdateDragDistanceReached(); // if pointer is on hold, wait until it reaches a moving state
            }
        }
    }

    private void OnPointerUp()
    {
        if (!_pointerDownStarted)
            return;

        // Try to notify end of hold
        if (_holdStarted)
        {
            // A true return from OnHoldEnded consumes the gesture and no click fires. If the
            // stationary hold returns true, the moving hold is not notified, and the moving hold
            // is asked only after the drag distance was reached.
            if ((_chosenStationaryHold != null && _chosenStationaryHold.OnHoldEnded()) || 
                (_dragDistanceReached && _chosenMovingHold != null && _chosenMovingHold.OnHoldEnded()))
            {
                _pointerDownStarted = false;
                return;
            }
        } 
        // Pointer moved but didn't reach min distance, could be an object with OnClickEnd
        if (!_dragDistanceReached && _chosenMovingHold != null)
        {
            // Below the drag threshold the moving hold gets OnHoldEnded here exactly once, its
            // result ignored, and the touch then counts as a click.
            _chosenMovingHold.OnHoldEnded();
        }
        OnClick();
    }

    private void OnClick()
    {
        // Uses the touch's position at release, so the click targets whatever is under the finger
        // when it lifts, which may differ from the down position.
        Vector2 screenPos = GetClickScreenLocation(0);
        Vector3 worldPos = _camera.ScreenToWorldPoint(screenPos);
        Ray ray = new Ray(worldPos, _camera.transform.forward);
        RaycastHit[] hits = Physics.RaycastAll(ray, float.MaxValue).OrderBy(h => h.distance).ToArray();

        _currentClickables.Clear();
        // Cleared so a later OnPointerUp without a new down does nothing.
        _pointerDownStarted = false;
        
        for (var i = 0; i < hits.Length; i++)
        {
            var hitObj = hits[i].collider.gameObject;

            _objectClickables.Clear();

            var clickableObjects = hitObj.GetComponents<IClickable>();
            foreach (var clickObject in clickableObjects)
            {
                if (clickObject.Priority == InputModulePriority.Null)
                    continue;
                
                if (IsThereAFocusTarget())
                {
                    if (_focusService.GetFocusTarget() != clickObject.GetGameObject())
                        continue;
                }
                _objectClickables.Add(clickObject);
            }

            // Sorting per hit object and then reversing puts the highest priority first within
            // each object, while nearer objects still come first. Example: nearest object with
            // priorities 1 and 3, farther one with 2, gives the order 3, 1, 2.
            _objectClickables.Sort((IClickable c1, IClickable c2) => c1.Priority.CompareTo(c2.Priority));
            _objectClickables.Reverse();
            _currentClickables.AddRange(_objectClickables);
        }

        // Non-object clickables run last, and only when there is no focus target.
        if (!IsThereAFocusTarget())
        {
            foreach (var clickableNonObject in _clickableNonObjects)
            {
                _currentClickables.Add(clickableNonObject);
            }
        }

        // Stops at the first clickable whose OnClick returns true; false passes the click on to
        // the next one.
        foreach (var clickObj in _currentClickables)
        {
            if (clickObj.OnClick(ray))
                return;
        }
    }

    private void ChooseHold(List<IHoldPointerDown> holdList, bool isStationary)
    {
        // Ascending sort then Reverse gives the highest priority first; List.Sort is not stable,
        // so modules of equal priority have no fixed order.
        holdList.Sort((IHoldPointerDown c1, IHoldPointerDown c2) => c1.Priority.CompareTo(c2.Priority));
        holdList.Reverse();

        foreach (var holdObj in holdList)
        {
            // The first module that accepts the hold wins and the loop stops, so at most one hold
            // per list is chosen.
            if (holdObj.OnHoldStarted(_initPointerPos))
            {
                // Drag origin taken from the current touch on the current drag plane.
                _lastPlanePos = _camera.GetPointOnPlaneFromScreenPoint(_cameraDragPlane, GetClickScreenLocation(0));
                _holdStarted = true;

                if (isStationary)
                {
                    _chosenStationaryHold = holdObj as IHoldPointerStationary;
                }
                else
                {
                    _chosenMovingHold = holdObj as IDraggable;
                    _draggableDragDistance = _chosenMovingHold.GetMinDragDistance();
                }

                break;
            }
        }
    }

    private void OnPointerHoldStationary()
    {
        // Runs only on frames where the finger moved, because AndroidTick does not call
        // OnPointerHold for Stationary touches.
        _chosenStationaryHold.OnHoldStationary();

        UpdateDragDistanceReached();

        if (!_dragDistanceReached)
            return;

        OnStationaryToMoving();
    }

    private void UpdateDragDistanceReached()
    {
        var pos = _camera.GetPointOnPlaneFromScreenPoint(_cameraDragPlane, GetClickScreenLocation(0));
        var posDelta = pos - _lastPlanePos;
        
        float distanceFromStationary = 0;
        // Without a moving hold every axis counts; with one, only the axes it enables.
        var dragDirection = _chosenMovingHold != null ? _chosenMovingHold.GetDragDirections() : new DragDirections { x = true, y = true, z = true };

        if (dragDirection.x)
            distanceFromStationary += posDelta.x * posDelta.x;
        if (dragDirection.y)
            distanceFromStationary += posDelta.y * posDelta.y;
        if (dragDirection.z)
            distanceFromStationary += posDelta.z * posDelta.z;

        // Squared lengths avoid a square root. Example: a minimum of 0.5 gives 0.25; a delta of
        // (0.3, 0, 0.4) with only x and z enabled sums to 0.09 + 0.16 = 0.25, which is not
        // greater, so the drag is not reached yet.
        _dragDistanceReached = distanceFromStationary > _draggableDragDistance * _draggableDragDistance;
    }

    private void OnStationaryToMoving()
    {
        _chosenStationaryHold.OnStationaryToMoving();
        // Cleared so OnPointerHold no longer takes the stationary branch.
        _chosenStationaryHold = null;
    }

    private void OnPointerHoldMoving()
    {
        _chosenMovingHold.OnHoldMoving(GetClickScreenLocation(0));
    }

    #endregion


    /// <summary>
    /// Called when a second touch turns the gesture into a pinch; return values are ignored, and
    /// the chosen holds and flags are left as they are.
    /// </summary>
    private void EndSingleClick()
    {
        if (_chosenStationaryHold != null)
        {
            _chosenStationaryHold.OnHoldEnded();
        }

        if (_chosenMovingHold != null)
        {
            _chosenMovingHold.OnHoldEnded();
        }
    }

    private bool IsThereAFocusTarget()
    {
        // False before LateInit, since _focusService is still null.
        return _focusService != null && _focusService.GetFocusTarget() != null;
    }

    #region Android

    private void AndroidTick(float deltaTime)
    {
        // Flags are cleared first from the touch count: a pinch ends as soon as there are not
        // exactly two touches, and a single-touch gesture ends once the count is not one.
        if (_pinchStarted && Input.touchCount != 2)
        {
            _pinchStarted = false;
            OnPinchEnd();
        }

        if (_clickStarted && Input.touchCount != 1)
        {
            _clickStarted = false;
        }
        
        if (_androidSecondTouchUsed && Input.touchCount == 0)
        {
            _androidSecondTouchUsed = false;
        }

        // android em pinch move deve finalizar com anterior
        if (Input.touchCount == 2 && _pinchStarted)
        {
            // Only frames where both touches began or moved update the pinch; a frame with either
            // touch stationary is skipped.
            if ((Input.touches[0].phase == TouchPhase.Began || Input.touches[0].phase == TouchPhase.Moved) &&
                (Input.touches[1].phase == TouchPhase.Began || Input.touches[1].phase == TouchPhase.Moved))
            {
                OnPinchMove();
            }
        }

        // Only the Ended phase fires the release, so a Canceled touch does not reach OnPointerUp;
        // _androidSecondTouchUsed keeps the finger left after a pinch from producing a click.
        if (Input.touchCount == 1 && !_androidSecondTouchUsed)
        {
            if (Input.touches[0].phase == TouchPhase.Ended)
            {
                OnPointerUp();
            }
        }

        // Placed before the down check so the frame that calls OnPointerDown does not also call
        // OnPointerHold; hold updates begin on the next frame.
        if (Input.touchCount == 1 && _clickStarted)
        {
            if (Input.touches[0].phase == TouchPhase.Began || Input.touches[0].phase == TouchPhase.Moved)
            {
                OnPointerHold();
            }
        }

        // A touch that begins over UI never starts a gesture.
        if (Input.touchCount == 1 && !_clickStarted && !IsPointerOverUI())
        {
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                OnPointerDown();
                _clickStarted = true;
            }
        }

        // android em pinch move deve iniciar apenas com o segundo toque sendo detectado e primeiro não terminado
        if (Input.touchCount == 2 && !_pinchStarted && !IsPointerOverUI())
        {
            if (Input.touches[1].phase == TouchPhase.Began && Input.touches[0].phase != TouchPhase.Canceled &&
                Input.touches[0].phase != TouchPhase.Ended)
            {
                // Any running single-touch hold is ended before the pinch modules are told, so
                // holds and pinch do not both act.
                EndSingleClick();
                OnPinchBegin();
                _pinchStarted = true;

                _androidSecondTouchUsed = true;
            }
        }
    }

    #endregion
}

/// <summary>
/// Module lists for input not tied to a hit object; any of them may be null and is then treated as
/// empty.
/// </summary>
public class InputReceiverSettings
{
    public List<IHoldPointerStationary> StationaryNonObjects;
    public List<IDraggable> DraggableNonObjects;
    public List<IClickable> ClickableNonObjects;
    public List<IPinchable> PinchableNonObjects;
}
