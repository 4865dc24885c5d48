/*
 * Lets the player pick up a placed entity by holding the pointer still on it. OnHoldStarted starts
 * a timer that Tick advances. OnHoldStationary shows and fills a progress widget, and once the
 * fill passes 1 it hands the entity to the placer service. Moving or releasing the pointer hides
 * the widget and cancels the hold. A hold is refused while the entity is in use or the placer is
 * already open.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(EntityView))]
public class PickupableEntity : MonoBehaviour, IHoldPointerStationary, ITickable, IHoldPointerDown, IInputModule
{
    [Header("Config")]
    [SerializeField] private float HoldTimeBeforeWidgetShows = 0.25f;

    /// <summary>
    /// Seconds the hold must continue after the widget appears before the entity is picked up.
    /// </summary>
    [SerializeField] private float HoldTimeForReplacement = 0.65f;
    [SerializeField] private bool CannotBeDeleted;

    [Header("Prefabs")]
    [SerializeField]
    private GameObject PickupEntityWidgetPrefab;

    private IEntityPlacerService _entityPlacerService;
    private ITimeService _timeService;
    private IVisitDirectorService _visitDirector;

    private EntityView _entityView;
    private GymEquipmentView _gymView;
    private FurnitureView _furnView;

    /// <summary>
    /// Static, so one widget instance is shared by every pickupable entity; the first entity that
    /// needs it creates it.
    /// </summary>
    private static PickupEntityWidget _widget;

    public InputModulePriority Priority { get { return InputModulePriority.PickUpEntity; } }

    private float _timer;
    /// <summary>
    /// True from an accepted hold start until HideWidget; the timer only grows, and the stationary
    /// handler only acts, while this is set.
    /// </summary>
    private bool _loading;

    private void Awake()
    {
        _entityView = GetComponent<EntityView>();
        _gymView = GetComponent<GymEquipmentView>();
        _furnView = GetComponent<FurnitureView>();
    }

    private void Start()
    {
        ServiceLocator serviceLocator = ServiceLocator.Instance;
        _entityPlacerService = serviceLocator.GetService<IEntityPlacerService>();
        _timeService = serviceLocator.GetService<ITimeService>();
        _visitDirector = serviceLocator.GetService<IVisitDirectorService>();

        _timeService.RegisterForTick(this, TimeGroup.Unscaled);
    }

    private void OnDestroy()
    {
        _timeService.UnregisterFromTick(this, TimeGroup.Unscaled);
    }

    public void Tick(float deltaTime)
    {
        if (!_loading)
        {
            return;
        }

        _timer += deltaTime;
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    /// <summary>
    /// Returning true accepts the hold; the timer is reset so each new hold starts from zero.
    /// </summary>
    public bool OnHoldStarted(Vector2 mousePos)
    {
        if (IsInUse())
        {
            return false;
        }

        if (!_entityPlacerService.IsOpened.Value)
        {
            _timer = 0;
            _loading = true;
            return true;
        }

        return false;
    }

    public void OnHoldStationary()
    {
        if (!_loading)
        {
            return;
        }

        if (_timer < HoldTimeBeforeWidgetShows)
        {
            return;
        }

        if (IsInUse())
        {
            HideWidget();
            return;
        }

        if (_widget == null)
        {
            CreateWidget();
        }

        // Example with the defaults 0.25 and 0.65: at 0.575 s the fill is 0.5, and the pickup
        // happens once the timer exceeds 0.9 s.
        var fill = (_timer - HoldTimeBeforeWidgetShows) / HoldTimeForReplacement;
        _widget.SetFill(fill);

        if (!_widget.gameObject.activeSelf && fill >= 0)
        {
            // Keeps the widget's own local height and copies only the entity's world x and z into
            // its local position.
            Vector3 worldPos = _widget.transform.localPosition;
            worldPos.x = transform.position.x;
            worldPos.z = transform.position.z;
            _widget.transform.localPosition = worldPos;

            _widget.gameObject.SetActive(true);
        }

        if (fill > 1)
        {
            // Hiding first also clears the loading flag, so later stationary calls do nothing
            // until a new hold starts.
            HideWidget();
            _entityPlacerService.PlaceEntity(_entityView.Entity, _entityView, CannotBeDeleted);
        }
    }

    public void OnStationaryToMoving()
    {
        HideWidget();
    }

    public bool OnHoldEnded()
    {
        if (_loading)
        {
            HideWidget();
        }

        // Always reports false, whether or not a hold was running.
        return false;
    }

    private void CreateWidget()
    {
        Transform parent = null;
        var obj = GameObject.Find("WorldUIContainer");
        if (obj == null)
        {
            // Without the container the widget is still created, only without a parent.
            Debug.LogError("WorldUIContainer not found!");
        }
        else
        {
            parent = obj.transform;
        }

        var go = Instantiate(PickupEntityWidgetPrefab, parent);
        _widget = go.GetComponent<PickupEntityWidget>();
        go.SetActive(false);
    }

    /// <summary>
    /// Hides the widget immediately. 
    /// </summary>
    private void HideWidget()
    {
        _loading = false;
        if (_widget)
        {
            _widget.SetFill(0);
            _widget.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Checks gym equipment first, then furniture. Only when neither view exists does the masseuse
    /// bed rule apply, which counts the bed as in use while any regular customer has an injury.
    /// </summary>
    private bool IsInUse()
    {
        if (_gymView)
        {
            return !_gymView.IsAvailable;
        }

        if (_furnView)
        {
            return !_furnView.IsAvailable;
        }

        if (_entityView.Entity.Name == "MasseuseBed")
        {
            return _visitDirector.RegularCustomers.Any(r => r.State.Injury.Injury.Value);
        }

        return false;
    }
}
