/*
 * Keeps a runtime navigation mesh for the gym rebuilt around this object's position. OnEnable
 * creates and registers fresh mesh data and builds it once synchronously. Start then loads the
 * size limits from settings and loops forever, starting an async rebuild and waiting for it to
 * finish before starting the next. Sources are collected from NavMeshSourceTag on each pass, so
 * tagged objects that moved or were added appear on the next rebuild.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;


/// <summary>
/// Runs ahead of default-order scripts, so this service is registered in Awake before others look
/// it up.
/// </summary>
[DefaultExecutionOrder(-102)]
public class GymNavMeshBuilder : MonoBehaviour, IGymNavMeshBuilder, IService
{
	NavMeshData _navMesh;
	AsyncOperation _operation;
	NavMeshDataInstance _dataInstance;
	/// <summary>
	/// Default box size, replaced by GymSettings.GymMaxSize in Start; the first synchronous build
	/// in OnEnable still uses this default.
	/// </summary>
	Vector3 _gymSizeConstraints = new Vector3(1000.0f, 4.0f, 1000.0f);
	List<NavMeshBuildSource> _buildSources = new List<NavMeshBuildSource>();

	public void UpdateNavMesh(bool asyncUpdate = false)
	{
		NavMeshSourceTag.Collect(ref _buildSources);
		var defaultBuildSettings = NavMesh.GetSettingsByID(0);
		var quantizedBounds = QuantizedBounds();

		if (asyncUpdate) {
			_operation = NavMeshBuilder.UpdateNavMeshDataAsync(_navMesh, defaultBuildSettings, _buildSources, quantizedBounds);
		} else {
			NavMeshBuilder.UpdateNavMeshData(_navMesh, defaultBuildSettings, _buildSources, quantizedBounds);
		}
	}

	void Awake() {
		var serviceLocator = Singleton<ServiceLocator>.Instance;
		serviceLocator.RegisterService(this);
	}

	System.Collections.IEnumerator Start()
	{
		var settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
		_gymSizeConstraints = settingsService.Load<GymSettings>().GymMaxSize;

		while (true) {
			UpdateNavMesh(true);
			// Yielding the AsyncOperation waits for the rebuild to complete, so this loop never
			// overlaps its own updates.
			yield return _operation;
		}
	}

	void OnEnable()
	{
		_navMesh = new NavMeshData();
		_dataInstance = NavMesh.AddNavMeshData(_navMesh);
		UpdateNavMesh();
	}

	void OnDisable()
	{
		_dataInstance.Remove();
	}

	Bounds QuantizedBounds()
	{
		var centerPosition = transform.position;
		// Casting truncates toward zero, so (2.7, -1.4, 5.9) gives (2, -1, 5); small movements of
		// the object don't shift the bounds.
		var quantizedCenter = new Vector3((int)centerPosition.x, (int)centerPosition.y, (int)centerPosition.z);
		return new Bounds(quantizedCenter, _gymSizeConstraints);
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		var bounds = QuantizedBounds();
		Gizmos.DrawWireCube(bounds.center, bounds.size);
	}
}
