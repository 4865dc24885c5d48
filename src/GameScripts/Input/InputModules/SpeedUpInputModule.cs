/*
 * Handles a click that speeds up a customer's equipment use. OnClick rejects the click when a
 * different focus target exists. Otherwise it sets SpeedUp, sends the equipment's type and name to
 * analytics, and adds one to the visit director's TotalSpeedUps. Services are resolved in Start,
 * and the equipment use comes from SetEquipment, so both must happen before a click.
 */
using AI;
using Tutorial;
using UnityEngine;

public class SpeedUpInputModule : MonoBehaviour, IClickable
{
	CustomerEquipmentUse _stateEquipmentUse;
	IVisitDirectorService _visitDirectorService;
	IFocusService _focusService;
    IAnalyticsService _analytics;

	public InputModulePriority Priority
	{
		get
		{
			return InputModulePriority.SpeedUpUsage;
		}
	}

	public GameObject GetGameObject()
	{
		return gameObject;
	}

	public bool OnClick(Ray ray)
	{
		var focusTarget = _focusService.GetFocusTarget();
		// A null target lets every click through. If this object is the target, the click is
		// accepted, and if another object is, OnClick returns false.
		if (focusTarget != null && focusTarget != gameObject) return false;

		_stateEquipmentUse.SpeedUp = true;
	    _analytics.TrackEquipmentSpeedup(_stateEquipmentUse.Target.Equipment.GetType().Name, _stateEquipmentUse.Target.Equipment.Name);
        // Increments the observable's Value once per accepted click.
        _visitDirectorService.TotalSpeedUps.Value++;

		return true;
	}

	public void SetEquipment(CustomerEquipmentUse stateEquipmentUse)
	{
		_stateEquipmentUse = stateEquipmentUse;
	}

	void Start()
	{
		_visitDirectorService = Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>();
		_focusService = Singleton<ServiceLocator>.Instance.GetService<IFocusService>();
	    _analytics = Singleton<ServiceLocator>.Instance.GetService<IAnalyticsService>();
    }
}
