/*
 * Rotates the main camera's parent around the vertical axis with a two-finger twist. Each move
 * measures the signed angle the first finger turned around the pinch midpoint and adds it to the
 * yaw. On release the yaw is tweened either to a snapped angle or, if the twist never passed
 * InitialDegreeThreshold, back to the previous target. OnRotated subscribers hear the new angle
 * only when it differs from that previous target.
 */
using System;
using DG.Tweening;
using UniRx;
using UnityEngine;

public class RotateInputModule : IPinchable
{
    Tween _rotationTween;
    readonly Transform _cameraParent;
    readonly GameObject _camera;
    readonly InputSettings _inputSettings;
    readonly Subject<float> _onRotatedSubject;

    Vector2 _pointerInitPos;

    float _lastDir;
    float _lastTargetDegrees;
    bool _shouldTween;
    float _angleAccumulator;

    public RotateInputModule()
    {
        var cameraComponent = Camera.main;
        _camera = cameraComponent.gameObject;
        _cameraParent = cameraComponent.transform.parent;
        _lastTargetDegrees = _cameraParent.eulerAngles.y;
        _inputSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<InputSettings>();
        _onRotatedSubject = new Subject<float>();
    }

    public IObservable<float> OnRotated()
    {
        return _onRotatedSubject;
    }

    public InputModulePriority Priority
    {
        get
        {
            return InputModulePriority.CameraRotate;
        }
    }

    public GameObject GetGameObject()
    {
        return _camera;
    }

    public void OnPinchBegin(Vector2 mousePos1, Vector2 mousePos2)
    {
        if (_rotationTween != null)
        {
            _rotationTween.Kill();
            _rotationTween = null;
        }
        _angleAccumulator = 0f;
        _shouldTween = false;
        // Stored as the first finger's offset from the midpoint, so the angle is measured about
        // the pinch centre rather than the screen origin.
        _pointerInitPos = mousePos1 - (mousePos1 + mousePos2) / 2f;
    }

    public void OnPinchMove(Vector2 mousePos1, Vector2 mousePos2)
    {
        var newMousePos = mousePos1 - (mousePos1 + mousePos2) / 2f;
        DoRotation(newMousePos);
    }

    public void OnPinchEnd()
    {
        var targetDegrees = _lastTargetDegrees;
        if (_shouldTween)
        {
            targetDegrees = CalculateTarget();
        }
        // SetUpdate(true) lets the snap run on unscaled time. _lastTargetDegrees changes only when
        // the tween completes, so a pinch that kills the tween early keeps the old target.
        _rotationTween = _cameraParent.DORotate(new Vector3(0, targetDegrees, 0), 0.4f).SetUpdate(true).OnComplete( () =>
        {
	        if (!Mathf.Approximately(_lastTargetDegrees, targetDegrees))
	        {
		        _onRotatedSubject.OnNext(targetDegrees);
                Singleton<ServiceLocator>.Instance.GetService<IAnalyticsService>().TrackCameraRotate();   
	        }
	        
	        _lastTargetDegrees = targetDegrees;
        });
    }

    void DoRotation(Vector2 newMousePos)
    {
        var angle = Vector2.Angle(_pointerInitPos, newMousePos);
        // Vector2.Angle is unsigned (0 to 180), so the sign of the 2D cross product supplies the
        // turn direction. The last direction also breaks ties in CalculateTarget.
        _lastDir = _pointerInitPos.x * newMousePos.y - _pointerInitPos.y * newMousePos.x > 0 ? 1 : -1;
        angle *= _lastDir;
		if (!_shouldTween)
		{
			_angleAccumulator += angle;
		    if (Mathf.Abs(_angleAccumulator) > _inputSettings.InitialDegreeThreshold)
		    {
		        _shouldTween = true;
		    }
		}
		
        _cameraParent.eulerAngles += new Vector3(0,angle,0);
        _pointerInitPos = newMousePos;
    }

    float CalculateTarget()
	{
        var snapDegrees = _inputSettings.SnapDegrees;
		// Example with SnapDegrees 90 and SnapAllowedOffset 10: yaw 275 gives remainder 5 and
		// target 270. Yaw 330 gives remainder 60, so the target is 360 if the last turn was
		// positive, else 270. The cast drops fractional degrees.
		var currentDegrees = (int) _cameraParent.eulerAngles.y % 360;
		if (currentDegrees < 0)
        {
            currentDegrees += 360;
        }
		var remainder = currentDegrees % snapDegrees;
		var baseTarget = (currentDegrees / snapDegrees) * snapDegrees;
		if (remainder < _inputSettings.SnapAllowedOffset)
		{
			return baseTarget;
		}
		if (remainder > snapDegrees - _inputSettings.SnapAllowedOffset)
		{
			return baseTarget + snapDegrees;
		}
		if (_lastDir > 0)
		{
			return baseTarget + snapDegrees;
		}
		return baseTarget;
	}
}
