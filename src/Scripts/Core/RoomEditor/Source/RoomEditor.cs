/*
 * Holds the edited room as RoomData and keeps it in step with the views under RoomContainer and
 * with the collision service. New, open, save and save-as read and write pretty-printed JSON .room
 * files through the file dialog service. Add and remove handlers change the data, spawn or destroy
 * views, and enable the Save button, which doubles as an unsaved-changes flag. Edits always go to
 * the first floor.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RoomEditor
{
	public class RoomEditor : MonoBehaviour
	{
		[SerializeField][Header("References")]
		private Text RoomNameText;
		[SerializeField]
		private Transform RoomContainer;
		[SerializeField]
		private Button SaveButton;
			
		private RoomData _room;
		private FileInfo _roomFileInfo;
		private FileDialog _fileDialog;
		private CollisionService _collisionService;
		/// <summary>
		/// Catalogue used when loading, to turn stored entity names back into entities.
		/// </summary>
		private IEnumerable<PhysicalEntity> _allEntities;

		private void Start()
		{
			_fileDialog = Singleton<ServiceLocator>.Instance.GetService<FileDialog>();
			_collisionService = Singleton<ServiceLocator>.Instance.GetService<CollisionService>();
			var settings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
			_allEntities = settings.GetAllPhysicalGameEntities();
			SaveButton.interactable = false;

			// A fresh editor starts on an empty room with Save disabled until the first edit.
			NewRoomButtonClicked();
		}
		
		//*****************************************************
		//***********   Save Buttons   ************************
		//*****************************************************

		public void NewRoomButtonClicked()
		{
			// Clearing the collision data along with the views stops old occupancy from blocking
			// the next room.
			CleanRoom();
			
			_roomFileInfo = null;
			RoomNameText.text = "New Room";
			_room = new RoomData(1);
		}

		public void OpenRoomButtonClicked()
		{
			_fileDialog.OpenFile(".room", fileInfo =>
			{
				CleanRoom();

				_roomFileInfo = fileInfo as FileInfo;
				RoomNameText.text = fileInfo.Name;

				var jsonFile = File.ReadAllText(fileInfo.FullName);

				_room = JsonUtility.FromJson<RoomData>(jsonFile);

				for (var floorIndex = 0; floorIndex < _room.Floors.Count; floorIndex++)
				{
					var floor = _room.Floors[floorIndex];
					// Runs backwards so that RemoveAt on an unknown name does not skip the
					// following entry. Dropped entries are gone from the loaded data, so the next
					// save writes the room without them.
					for (var i = floor.Entities.Count - 1; i >= 0; i--)
					{
						var entityTuple = floor.Entities[i];
						var pos = entityTuple.Position;
						var rot = entityTuple.Rotation;

						var entityName = entityTuple.Name;

						// The first catalogue entity with a matching name is used.
						var entityObj = _allEntities.FirstOrDefault(e => e.Name == entityName);

						if (entityObj != null)
						{
							AddEntity(pos, rot, entityObj);
						}
						else
						{
							Debug.LogError($"Entity with name {entityName} missing!");
							floor.Entities.RemoveAt(i);
						}
					}
				}
			});
		}

		public void SaveRoomButtonClicked()
		{
			// With no file chosen yet, saving falls back to the save-as dialog.
			if (_roomFileInfo == null)
			{
				SaveAsRoomButtonClicked();
				return;
			}

			File.WriteAllText(_roomFileInfo.FullName, JsonUtility.ToJson(_room, true));
			SaveButton.interactable = false;
		}

		public void SaveAsRoomButtonClicked()
		{
			_fileDialog.SaveFile(".room", fileInfo =>
			{
				_roomFileInfo = fileInfo as FileInfo;
				RoomNameText.text = _roomFileInfo.Name;
				File.WriteAllText(_roomFileInfo.FullName, JsonUtility.ToJson(_room, true));
				SaveButton.interactable = false;
			});
		}
		
		public void OnEntityAdded(Vector3 worldPosition, Quaternion rotation, Entity entity)
		{
			// Height is dropped; the room stores x and z as a Vector2, which AddEntity places back
			// at local y 0.
			var position = new Vector2(worldPosition.x, worldPosition.z);
			AddEntity(position, rotation, (PhysicalEntity)entity);
			_room.Floors[0].Entities.Add(new PositionEntityTuple(position, rotation, entity.Name));
			SaveButton.interactable = true;
		}

		public void OnEntityRemoved(EntityView entityView, CollisionMatrix collisionMatrix)
		{
			var worldPosition = entityView.transform.position;
			var position = new Vector2(worldPosition.x, worldPosition.z);

			SaveButton.interactable = true;

			// Finds the first stored entry with the same name at the view's x/z position,
			// comparing the squared distance with Mathf.Approximately. Only that one entry is
			// removed.
			var entityTuple = _room.Floors[0].Entities.FirstOrDefault(e => 
				Mathf.Approximately((e.Position - position).sqrMagnitude, 0) && 
				e.Name == entityView.Entity.Name);
			
			_room.Floors[0].Entities.Remove(entityTuple);
			// Cells are freed with the matrix the caller rotated to the view's orientation,
			// matching how AddEntity registered it.
			_collisionService.RemoveEntity(entityView, collisionMatrix);
			GameObject.Destroy(entityView.gameObject);
		}
		
		//private methods to handle room

		private void CleanRoom()
		{
			_collisionService.ClearAllCollisionData();
			
			foreach (Transform child in RoomContainer)
			{
				GameObject.Destroy(child.gameObject);
			}
		}

		/// <summary>
		/// Builds the scene side only: a named GameObject under RoomContainer with the visual and a
		/// rotated collision matrix registered. Callers are responsible for any change to _room.
		/// </summary>
		private void AddEntity(Vector2 position, Quaternion rotation, PhysicalEntity entity)
		{
			var entityObject = new GameObject
			{
				name = entity.Name
			};

			entityObject.transform.SetParent(RoomContainer);
			entityObject.transform.localPosition = new Vector3(position.x, 0, position.y);
			entityObject.transform.localRotation = rotation;

			var entityView = entityObject.AddComponent<EntityView>();

			entityView.InstantiateVisualPrefab(entity);

			var collisionMatrix = entity.CollisionMatrix.RotateCollisionMatrix(rotation);

			_collisionService.AddEntity(entityView, collisionMatrix);
		}
	}
}
