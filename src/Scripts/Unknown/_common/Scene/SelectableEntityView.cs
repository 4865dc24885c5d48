/*
 * Lets a scene entity be picked by click: OnClick ignores the click while the entity placer or
 * room placer is open, otherwise stores this component as the selected view in the selection
 * service and reports the click as handled. Start must run before any click, because it fetches
 * both placer services.
 */
using DG.Tweening;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.UI;
using EntitySelection;
using UniRx;


public class SelectableEntityView : MonoBehaviour, ISelectableEntityView, IClickable, IInputModule
{
    private IEntityPlacerService _entityPlacer;
    private IRoomPlacerService _roomPlacer;

    public IEntityView EntityView
    {
        // Looked up again on each access, so it returns null if this object has no IEntityView
        // component.
        get { return GetComponent<IEntityView>(); }
    }

    public IStaffMemberView StaffMemberView
    {
        get { return GetComponent<IStaffMemberView>(); }
    }

    public InputModulePriority Priority { get { return InputModulePriority.SelectEntity; } }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    public bool OnClick(Ray ray)
    {
        if (_entityPlacer.IsOpened.Value || _roomPlacer.IsOpened.Value)
            return false;
        
        Singleton<ServiceLocator>.Instance.GetService<IEntitySelectionService>().SelectedEntityView = this;

        return true;
    }
    // Use this for initialization
    void Start()
    {
        _entityPlacer = Singleton<ServiceLocator>.Instance.GetService<IEntityPlacerService>();
        _roomPlacer = Singleton<ServiceLocator>.Instance.GetService<IRoomPlacerService>();
    }

    GameObject ISelectableEntityView.gameObject
    {
        get { return gameObject; }
    }
}
