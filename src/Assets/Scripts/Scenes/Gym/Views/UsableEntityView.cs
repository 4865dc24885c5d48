/*
 * Equipment that customers click, reserve and use. A click while a regular customer is selected
 * queues use of this equipment on that customer's command executor. Reservations form an ordered
 * list whose first entry holds the active claim; StartUsing consumes it when the reserving
 * customer starts. StartUsing also forwards the customer's usage countdown to TimeLeft until
 * FinishedUsing, which sends -1 and drops that subscription. Entry points are read lazily from
 * children of a Root child and the nearest one is returned. Awake creates the subjects and lists;
 * Start fetches the services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntitySelection;
using UniRx;
using UnityEngine;

public class UsableEntityView : MonoBehaviour, IUsableEntityView, IClickable, IInputModule
{
    [SerializeField] protected Transform SpawnFylingTextPos;
    [SerializeField, ReadOnly] protected ICustomer _currentCustomer;
    /// <summary>
    /// Ordered reservations: only the regular at index 0 may queue usage, and the others wait
    /// behind it.
    /// </summary>
    [SerializeField, ReadOnly] protected List<RegularCustomer> _reservedForRegular;

    private Subject<Unit> _onUsedSubject;
    protected IEntitySelectionService _selectionService;
    protected IFloorService _floorService;
    protected Gym _gym;
    protected IFlyingTextService _flyingTextService;
    protected ISettingsService _settingsService;
    protected RegularHistory _regularHistory;
    protected DecorationsSettings _decorationSettings;
    protected IAnalyticsService _analytics;
    protected IVFXService _vfxService;
    private Subject<float> _timeLeftSubject;
    /// <summary>
    /// Holds only the current customer's countdown subscription, which FinishedUsing clears.
    /// </summary>
    private CompositeDisposable _disposables;
    /// <summary>
    /// Null until the first GetEntryPoint call fills it.
    /// </summary>
    private List<EntryPoint> _entryPoints;

    public IObservable<Unit> OnUsed()
    {
        return _onUsedSubject;
    }

    public virtual bool CanBeSelectedForUse(RegularCustomer regular) => true;

    public virtual bool CanBeAddedToRegularQueue(RegularCustomer regular)
    {
        if (regular == null)
        {
            return false;
        }

        // With reservations pending, only the regular at the head of the list may queue; with
        // none, any regular may.
        if (_reservedForRegular.Count > 0 && regular != _reservedForRegular[0])
        {
            return false;
        }

        return true;
    }

    public virtual void UsedEquipment()
    {
        _onUsedSubject.OnNext(Unit.Default);
        // This reads the current customer's name, so it expects a customer to be using the
        // equipment.
        Debug.LogFormat("[{0}] {1} FinishedUsing", Equipment.Name, _currentCustomer.Name);
    }

    public bool InUse => !(_currentCustomer == null);

    /// <summary>
    /// Free only when nobody is using it and nobody holds a reservation.
    /// </summary>
    public bool IsAvailable => !InUse && _reservedForRegular.Count == 0;

    public IObservable<float> TimeLeft => _timeLeftSubject;

    public Equipment Equipment => (Equipment)GetComponent<EntityView>().Entity;

    public InputModulePriority Priority => InputModulePriority.UseEntity;

    public GameObject GetGameObject() => gameObject;

    /// <summary>
    /// Returns false, leaving the click unhandled, when no regular is selected; otherwise it plays
    /// the use effect, queues the use and returns true.
    /// </summary>
    public bool OnClick(Ray ray)
    {
        if (_selectionService.SelectedRegularCustomer == null)
        {
            return false;
        }

        _vfxService.Play(VFX.UseEntity, transform.position);

        _selectionService.SelectedRegularCustomer.RegularCommandExecutor.EnqueueEntityUse(this);
        return true;
    }

    public void StartUsing(ICustomer customer)
    {
        // A customer who holds the head reservation releases it when they start using the
        // equipment.
        if (IsReservedFor(customer))
        {
            ClearReservation();
        }

        _currentCustomer = customer;
        customer.StateEquipmentUse.UsageCountdown.Subscribe(OnCountdownTick).AddTo(_disposables);
    }

    public void FinishedUsing()
    {
        // Sends -1 to tell TimeLeft subscribers that use has ended, since real countdown values
        // are forwarded as they tick.
        _timeLeftSubject.OnNext(-1f);

        _currentCustomer = null;

        // Clear disposes the countdown subscription but keeps the container usable for the next
        // StartUsing.
        _disposables.Clear();
    }

    public void Reserve(RegularCustomer regular)
    {
        Debug.LogFormat("[{0}] {1} Reserved", Equipment.Name, regular.Name);
        _reservedForRegular.Add(regular);
    }

    public void ClearReservation()
    {
        // Removes only the head reservation, and leaves an empty list unchanged.
        if (_reservedForRegular.Count > 0)
        {
            _reservedForRegular.RemoveAt(0);
        }
    }

    public EntryPoint GetEntryPoint(Vector3 customerPosition)
    {
        if (_entryPoints == null)
        {
            ExtractEntryPoints();
        }

        // Picks the entry point nearest the customer by squared distance. Returns null when Root
        // exists but has no EntryPoint children.
        return _entryPoints
            .OrderBy(e => (e.Transform.position - customerPosition).sqrMagnitude)
            .FirstOrDefault();
    }

    public void TriggerStraddle()
    {
        var visualAnimator = GetComponent<EntityView>().VisualAnimator;
        if (visualAnimator != null)
        {
            visualAnimator.SetTrigger("Straddle");
        }
    }

    public void TriggerFinishUse()
    {
        var visualAnimator = GetComponent<EntityView>().VisualAnimator;
        if (visualAnimator != null)
        {
            visualAnimator.SetTrigger("FinishUse");
        }
    }

    public Vector3 GetFlyingTextPoint()
    {
        return SpawnFylingTextPos.position;
    }

    public bool IsReservedFor(ICustomer customer)
    {
        if (_reservedForRegular.Count == 0)
        {
            return false;
        }

        return customer == _reservedForRegular[0];
    }

    /// <summary>
    /// These are created in Awake, before any Start runs, so reservations or subscriptions made
    /// from other components' Start find them ready.
    /// </summary>
    protected virtual void Awake()
    {
        _onUsedSubject = new Subject<Unit>();
        _reservedForRegular = new List<RegularCustomer>();
        _timeLeftSubject = new Subject<float>();

        _disposables = new CompositeDisposable();
    }

    protected virtual void Start()
    {
        var locator = Singleton<ServiceLocator>.Instance;

        _selectionService = locator.GetService<IEntitySelectionService>();
        _regularHistory = locator.GetService<RegularHistory>();
        _gym = locator.GetService<Gym>();
        _settingsService = locator.GetService<ISettingsService>();
        _floorService = locator.GetService<IFloorService>();
        _flyingTextService = locator.GetService<IFlyingTextService>();
        _analytics = locator.GetService<IAnalyticsService>();
        _vfxService = locator.GetService<IVFXService>();

        _decorationSettings = _settingsService.Load<DecorationsSettings>();
    }

    private void ExtractEntryPoints()
    {
        _entryPoints = new List<EntryPoint>();
        // Without a Root child, the view itself is the single entry point, with an empty name.
        var root = transform.xFindChild("Root");
        if (root == null)
        {
            _entryPoints.Add(
                new EntryPoint
                {
                    Transform = transform,
                    Name = string.Empty
                });
            return;
        }

        for (var i = 0; i < root.childCount; i++)
        {
            var child = root.GetChild(i);
            if (!child.name.Contains("EntryPoint"))
            {
                continue;
            }

            var entryPoint = new EntryPoint
            {
                Transform = child
            };
            // The name is the second token split on underscores, so EntryPoint_Left_2 gives Left.
            // A name with no underscore leaves Name null.
            var tokens = child.name.Split('_');
            if (tokens.Length > 1)
            {
                entryPoint.Name = tokens[1];
            }

            _entryPoints.Add(entryPoint);
        }
    }

    private void OnCountdownTick(float countdown)
    {
        _timeLeftSubject.OnNext(countdown);
    }
}

public class EntryPoint
{
    public Transform Transform;
    public string Name;
}
