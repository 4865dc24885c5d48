/*
 * Lets an object be dragged across the horizontal plane at y = 0, moving it only along x and z and
 * only in whole multiples of DragStep. OnHoldStarted records where the pointer first hits the
 * plane. Each OnHoldMoving adds the pointer's movement on the plane to an accumulator, moves
 * DragTransform once a full step has built up, and keeps the remainder. Subscribers to OnDrag are
 * told when a hold starts and after every snapped move. Start must run before any hold callback,
 * because it sets the camera, the plane, the target and the input settings.
 */
using System;
using UniRx;
using UnityEngine;

public class Draggable : MonoBehaviour, IDraggable, IHoldPointerDown, IInputModule
{
	public Transform DragTransform;

	public float DragStep = 1f;

	private Camera _camera;

	private Vector3 _lastPlanePos;

	/// <summary>
	/// Holds sub-step movement carried between moves. After a move is applied, each axis stays
	/// strictly between -DragStep and DragStep.
	/// </summary>
	private Vector3 _dragAccumulator;

	private Plane _objectDragPlane;

	private InputSettings _inputSettings;

	private Subject<Unit> _dragSubject = new Subject<Unit>();

	public InputModulePriority Priority => InputModulePriority.ObjectDrag;

	public GameObject GetGameObject()
	{
		return base.gameObject;
	}

	public IObservable<Unit> OnDrag()
	{
		return _dragSubject;
	}

	public bool OnHoldStarted(Vector2 mousePos)
	{
		_lastPlanePos = _camera.GetPointOnPlaneFromScreenPoint(_objectDragPlane, mousePos);
		_dragAccumulator = Vector3.zero;
		_dragSubject.OnNext(Unit.Default);
		return true;
	}

	public void OnHoldMoving(Vector2 mousePos)
	{
		Vector3 pointOnPlaneFromScreenPoint = _camera.GetPointOnPlaneFromScreenPoint(_objectDragPlane, mousePos);
		Vector3 planeDelta = pointOnPlaneFromScreenPoint - _lastPlanePos;
		_dragAccumulator += new Vector3(planeDelta.x, 0f, planeDelta.z);
		if (Mathf.Abs(_dragAccumulator.x) >= DragStep)
		{
			// The cast truncates toward zero. With DragStep 1, an accumulated 2.7 moves 2 and
			// leaves 0.7, and -1.3 moves -1 and leaves -0.3.
			int steps = (int)(_dragAccumulator.x / DragStep);
			_dragAccumulator.x -= DragStep * steps;
			DragTransform.position += new Vector3(steps * DragStep, 0f, 0f);
			_dragSubject.OnNext(Unit.Default);
		}
		if (Mathf.Abs(_dragAccumulator.z) >= DragStep)
		{
			int steps = (int)(_dragAccumulator.z / DragStep);
			_dragAccumulator.z -= DragStep * steps;
			DragTransform.position += new Vector3(0f, 0f, steps * DragStep);
			_dragSubject.OnNext(Unit.Default);
		}
		_lastPlanePos = pointOnPlaneFromScreenPoint;
	}

	public bool OnHoldEnded()
	{
		return true;
	}

	public float GetMinDragDistance()
	{
		return _inputSettings.MinDistDraggableObject;
	}

	public DragDirections GetDragDirections()
	{
		return new DragDirections
		{
			x = true,
			y = false,
			z = true
		};
	}

	private void Start()
	{
		_camera = Camera.main;
		_objectDragPlane = new Plane(Vector3.up, Vector3.zero);
		if (DragTransform == null)
		{
			DragTransform = base.transform;
		}
		_inputSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<InputSettings>();
	}

	private void SetGameObjectLayer(int newLayer)
	{
		base.gameObject.layer = newLayer;
	}
}
