/*
 * Drives the room editor's placement and removal cursor. With an entity selected, a preview copy
 * follows the mouse on the y=0 plane, snaps to the collision grid and turns in 90-degree steps
 * with the scroll wheel. Collisions are highlighted each frame, and a click raises the add event
 * only when the spot is free. With nothing selected, the entity or floor under the pointer is
 * tinted red, and a right click raises the remove event. Services are fetched in Start and used
 * from Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;
using Timing = MEC.Timing;

namespace RoomEditor
{
	[Serializable]
	public class EntityAddEvent : UnityEngine.Events.UnityEvent<Vector3, Quaternion, Entity>
	{
		
	}

	/// <summary>
	/// Carries the view to remove and a copy of its collision matrix rotated to the view's local
	/// rotation.
	/// </summary>
	[Serializable]
	public class EntityRemoveEvent : UnityEngine.Events.UnityEvent<EntityView, CollisionMatrix>
	{
		
	}

	public class Workspace : MonoBehaviour, IClickable, IInputModule
	{
		[SerializeField][Header("Events")]
		private EntityAddEvent EntityAddedEvent;
		[SerializeField]
		private EntityRemoveEvent EntityRemoveEvent;
		
		public InputModulePriority Priority =>  InputModulePriority.RoomEditorWorkspace;

		private CollisionService _collisionService;
		private IHighlightService _highlightService;
		
		/// <summary>
		/// Working matrix for the selected entity, kept rotated to match _rotation; it drives grid
		/// snapping and the collision checks.
		/// </summary>
		private CollisionMatrix _collisionMatrix;
		private Quaternion _rotation;
		
		private GameObject _entityVisual;
		private PhysicalEntity _entity;

		private Plane _groundPlane;

		/// <summary>
		/// Recomputed every frame while previewing, and it is the only gate on raising the add
		/// event in OnClick.
		/// </summary>
		private bool _canBePlaced;
		
		/// <summary>
		/// Remembered so its red tint can be reset to white once the pointer leaves it.
		/// </summary>
		private EntityView _lastHoveredEntity;

		public GameObject GetGameObject()
		{
			return gameObject;
		}

		/// <summary>
		/// Each selection restarts at identity rotation and takes a clone of the entity's matrix. A
		/// null selection clears the preview one frame later rather than at once.
		/// </summary>
		public void OnEntitySelected(Entity selectedEntity)
		{
			_rotation = Quaternion.identity;
			if (selectedEntity != null)
			{
				_highlightService.HideNontutorialHighlight();
				_entity = (PhysicalEntity)selectedEntity;
				_collisionMatrix = _entity.CollisionMatrix.Clone();
				CreateEntityVisual();
			}
			else
			{
				Timing.RunCoroutine(DeselectEntityOnNextFrame());
			}
		}

		/// <summary>
		/// Always returns true, whether or not anything was placed.
		/// </summary>
		public bool OnClick(Ray ray)
		{
			if (_canBePlaced)
			{
				EntityAddedEvent.Invoke(_entityVisual.transform.position, _rotation, _entity);
			}
			
			return true;
		}
		
		private void Start()
		{
			_groundPlane = new Plane(Vector3.up, Vector3.zero);
			_collisionService = Singleton<ServiceLocator>.Instance.GetService<CollisionService>();
			_highlightService = Singleton<ServiceLocator>.Instance.GetService<IHighlightService>();
		}

		/// <summary>
		/// The existence of a preview decides the mode: removal hover when there is none, rotation
		/// and placement when there is one.
		/// </summary>
		private void Update()
		{
			if (_entityVisual == null)
			{
				UpdateRemoveEntityPointedAt();
				return;
			}
			
			CheckForRotation();
			
			UpdateVisualEntityPosition();
		}

		private IEnumerator<float> DeselectEntityOnNextFrame()
		{
			yield return Timing.WaitForOneFrame;
			
			_entity = null;
			_canBePlaced = false;
			Destroy(_entityVisual);
			_entityVisual = null;
			_highlightService.HideNontutorialHighlight();
		}

		private bool IsRightMouseButtonClicked()
		{
			return Input.GetMouseButtonDown(1) && !EventSystem.current.IsPointerOverGameObject();
		}
		//Entity visual stuff--------------------

		private void CreateEntityVisual()
		{
			// Any earlier preview is destroyed before a new one is made, so a reselection replaces
			// it.
			if (_entityVisual != null)
			{
				Destroy(_entityVisual);
			}
		
			if (_entity && _entity.VisualPrefab != null)
			{
				_entityVisual = Instantiate(_entity.VisualPrefab, transform);
			}
		}

		private void UpdateRemoveEntityPointedAt()
		{
			var groundPoint = GetGroundPointOfMousePointer();

			// An entity under the point takes precedence, and the floor is queried only when no
			// entity is hit.
			var hitEntityView = (EntityView)_collisionService.GetEntityAt(groundPoint);

			if (hitEntityView == null)
			{
				hitEntityView = (EntityView)_collisionService.GetFloorAt(groundPoint);
			}

			if (hitEntityView != null)
			{
				if (IsRightMouseButtonClicked())
				{
					// The matrix is cloned before it is rotated to the view's orientation, so the
					// removal covers the cells the view actually occupies.
					var collisionMatrix = hitEntityView.Entity.CollisionMatrix.Clone().RotateCollisionMatrix(hitEntityView.transform.localRotation);
					EntityRemoveEvent.Invoke(hitEntityView, collisionMatrix);
				}
				else
				{
					HighlightForDeletion(hitEntityView);
				}
			}
			
			// The previous target is reset to white only when the pointer has moved to something
			// else or to nothing.
			if(hitEntityView != _lastHoveredEntity && _lastHoveredEntity != null)
				RemoveHighlight(_lastHoveredEntity);

			_lastHoveredEntity = hitEntityView;
		}
		
		private void UpdateVisualEntityPosition()
		{
			var groundPoint = GetGroundPointOfMousePointer();
			
			// Centred matrices are shifted by half a step before rounding and back after, so the
			// preview lands half a cell off the grid points instead of on them.
			if (_collisionMatrix.Centered)
			{
				groundPoint.x += CollisionMatrix.HALF_STEP;
				groundPoint.z += CollisionMatrix.HALF_STEP;
			}
			
			var snappedPosition = SnapToCollisionGrid(groundPoint);

			if (_collisionMatrix.Centered)
			{
				snappedPosition.x -= CollisionMatrix.HALF_STEP;
				snappedPosition.z -= CollisionMatrix.HALF_STEP;
			}
			
			_entityVisual.transform.localPosition = snappedPosition;

			// Floors are checked only against other floors, while every other entity is checked
			// against floor presence, other entities and, if it expects one, the floor type.
			if (_entity is Floor)
			{
				_canBePlaced = CheckIfCanPlaceFloor();
			}
			else
			{
				_canBePlaced = CheckIfCanPlaceEntity();
			}
		}

		private Vector3 SnapToCollisionGrid(Vector3 worldPos)
		{
			// Rounds to whole collision cells and converts back, with y always 0. For instance, if
			// the factors were 2 and 0.5, an x of 1.3 would give cell 3 (2.6 rounded) and a world
			// x of 1.5.
			var cell = new Vector2(Mathf.Round(worldPos.x * CollisionMatrix.WORLD_TO_COLLISION), Mathf.Round(worldPos.z * CollisionMatrix.WORLD_TO_COLLISION));
			return new Vector3(cell.x * CollisionMatrix.COLLISION_TO_WORLD, 0, cell.y * CollisionMatrix.COLLISION_TO_WORLD);
		}	
		
		private Vector3 GetGroundPointOfMousePointer()
		{
			// A ray from the mouse's world point along the camera's forward axis is intersected
			// with the ground plane set up in Start.
			var pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			var ray = new Ray(pos, Camera.main.transform.forward);
			_groundPlane.Raycast(ray, out var distance);
			var groundPoint = ray.GetPoint(distance);

			return groundPoint;
		}

		private bool CheckIfCanPlaceEntity()
		{
			// One flag per matrix cell; the same array is handed to each check in turn, and
			// placement is allowed only if no flag ends up set.
			var collisions = new bool[_collisionMatrix.Matrix.Length];
			
			_collisionService.GetNoFloorCollisions(_entityVisual.transform.position, _collisionMatrix, 0, collisions);
			_collisionService.GetEntityCollisions(_entityVisual.transform.position, _collisionMatrix, 0, collisions);			

			var floorType = _entity.GetExpectedFloorType();

			if (floorType != null)
			{
				_collisionService.GetCollisionsFloorAtOfType(_entityVisual.transform.position, _collisionMatrix, floorType.Value, 0, collisions);
			}
			
			var layer = GetHighlightLayer();
			// The layer is cleared before redrawing, so stale cells from the previous frame's
			// position do not linger.
			_highlightService.HideHighlight(layer);
			_highlightService.HighlightCollisions(_entityVisual.transform.position, _collisionMatrix, collisions, layer);
			
			return !collisions.Any(b => b);
		}

		private bool CheckIfCanPlaceFloor()
		{
			var collisions = new bool[_collisionMatrix.Matrix.Length];
			
			_collisionService.GetFloorCollisions(_entityVisual.transform.position, _collisionMatrix, 0, collisions);
			
			var layer = GetHighlightLayer();
			_highlightService.HideHighlight(layer);
			_highlightService.HighlightCollisions(_entityVisual.transform.position, _collisionMatrix, collisions, layer);

			return !collisions.Any(b => b);
		}
		
		/// <summary>
		/// Only the first MeshRenderer found is tinted, but every SkinnedMeshRenderer is; accessing
		/// .material gives each renderer its own material instance.
		/// </summary>
		private void HighlightForDeletion(EntityView entityView)
		{
			var mr = entityView.GetComponentInChildren<MeshRenderer>();
			
			if (mr)
			{
				mr.material.color = Color.red;
			}
			
			var smrs = entityView.GetComponentsInChildren<SkinnedMeshRenderer>();
			
			foreach (var smr in smrs)
			{
				smr.material.color = Color.red;
			}
		}

		/// <summary>
		/// Resets the same renderers that HighlightForDeletion tints, setting them to white.
		/// </summary>
		private void RemoveHighlight(EntityView entityView)
		{
			var mr = entityView.GetComponentInChildren<MeshRenderer>();
			
			if (mr)
			{
				mr.material.color = Color.white;
			}
			
			var smrs = entityView.GetComponentsInChildren<SkinnedMeshRenderer>();
			
			foreach (var smr in smrs)
			{
				smr.material.color = Color.white;
			}		
		}
		
		//Rotation-------------

		private void CheckForRotation()
		{
			// Scrolling up turns the preview by -90 degrees and scrolling down by +90, at most one
			// step per frame.
			if (Input.GetAxis("Mouse ScrollWheel") > 0f)
			{
				RotateLeft();
			}
			else if (Input.GetAxis("Mouse ScrollWheel") < 0f)
			{
				RotateRight();
			}
		}
		
		private void RotateLeft()
		{
			Rotate(-90);
		}

		private void RotateRight()
		{
			Rotate(90);
		}

		/// <summary>
		/// The new step is multiplied onto the total rotation, and the matrix is rebuilt from the
		/// entity's own matrix with that total, so steps do not compound on an already-rotated
		/// matrix.
		/// </summary>
		private void Rotate(float angle)
		{
			var rot = Quaternion.AngleAxis(angle, Vector3.up);
			_rotation = rot * _rotation;
			
			_entityVisual.transform.localRotation = _rotation;
			_collisionMatrix = _entity.CollisionMatrix.RotateCollisionMatrix(_rotation);
		}
		
		//private helpers------

		private int GetHighlightLayer()
		{
			if (_entity is Decoration)
			{
				return GameLayer.Decoration;
			}
			
			return GameLayer.Default;
		}
	}
}
