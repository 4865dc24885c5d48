/*
 * Runs an interactive session for placing a physical entity in the gym. PlaceEntity either lifts
 * an existing view out of the collision grid or spawns a new visual at the screen centre, then
 * parents the visual under this object and attaches a Draggable that moves it in collision-grid
 * steps. Each drag or 90-degree turn re-runs the collision check, which draws highlights, enables
 * or disables the confirm button and refreshes any decoration aura preview. Events from the
 * confirm widget end the session: confirm, cancel or delete. Each ending clears the session state,
 * shows customer speech bubbles again and unpauses time.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;

public class EntityPlacer : MonoBehaviour, IEntityPlacerService
{
    /// <summary>
    /// Instantiated once in Awake as a child of this object; its buttons drive every session.
    /// </summary>
    [SerializeField] 
    private GameObject ConfirmWidgetPrefab;
	
    private IGymService _gym;
    private IHighlightService _highlightService;
    private IWindowService _windowService;
    private IGymNavMeshBuilder _gymNavMeshBuilderService;
    private ISoundService _soundService;
    private CollisionService _collisionService;
    private IAnalyticsService _analytics;
    private IDecorationService _decorationService;
    private PlacementSettings _placementSettings;
    private IVFXService _vfx;
    
    /// <summary>
    /// The visual being dragged. It is parented under this transform while a session is active and
    /// set to null once it is handed back to a view.
    /// </summary>
    private GameObject _draggableVisualEntity;
    /// <summary>
    /// The GameObject of the original view. It is set only when an existing entity is being moved.
    /// </summary>
    private GameObject _draggableEntityView;
    private PhysicalEntity _entity;
    /// <summary>
    /// True when PlaceEntity received an existing view; this flag chooses between the purchase and
    /// move branches on confirm and cancel.
    /// </summary>
    private bool _isBeingMoved;
    
    private ConfirmWidget _confirmWidget;
    /// <summary>
    /// Rotation of the dragged visual relative to this transform, built up from the 90-degree
    /// steps.
    /// </summary>
    private Quaternion _rotation;
    
    /// <summary>
    /// The entity's footprint, kept rotated in step with _rotation; it is used both for the
    /// placement checks and for registering the entity again.
    /// </summary>
    private CollisionMatrix _collisionMatrix;

    private const float OUTLINE_WIDTH = 0.05f;


    private readonly Subject<Unit> _onDecorationHighlightAuraSubject = new Subject<Unit>();

    private ITimeController _timeController;

    /// <summary>
    /// Registered with the window service in Start and true for the length of a session.
    /// </summary>
    public ReactiveProperty<bool> IsOpened { get; set; }
    
    public ReactiveProperty<Vector3> CurrentPosition { get; private set; }

    public bool DisableDeleteOnMovedObject { get; set; }
    public bool DisableCancelOnPurchasedObject { get; set; }

    /// <summary>
    /// Registers this object with the service locator in Awake, so it can be found before other
    /// components run their Start; the widget stays hidden until a session begins.
    /// </summary>
    private void Awake()
    {
        GameObject uiWidget = Instantiate(ConfirmWidgetPrefab, transform);
        _confirmWidget = uiWidget.GetComponent<ConfirmWidget>();
        _confirmWidget.Confirmed += ConfirmPlaceAndClose;
        _confirmWidget.Canceled += CancelPlaceAndClose;
        _confirmWidget.Deleted += DeleteAndClose;
        _confirmWidget.RotateRight += RotateRight;
        _confirmWidget.IsRotationButtonVisible = true;
        _confirmWidget.gameObject.SetActive(false);

        IsOpened = new ReactiveProperty<bool>();
        
        CurrentPosition = new ReactiveProperty<Vector3>();

        Singleton<ServiceLocator>.Instance.RegisterService(this);
    }

    /// <summary>
    /// Resolves every dependency here, so PlaceEntity must not be called before Start has run.
    /// </summary>
    private void Start()
    {
        var locator = Singleton<ServiceLocator>.Instance;
        _gym = locator.GetService<IGymService>();
        _highlightService = locator.GetService<IHighlightService>();
        _windowService = locator.GetService<IWindowService>();
        _gymNavMeshBuilderService = locator.GetService<IGymNavMeshBuilder>();
        _soundService = locator.GetService<ISoundService>();
        _collisionService = locator.GetService<CollisionService>();
        _analytics = locator.GetService<IAnalyticsService>();
        _decorationService = locator.GetService<IDecorationService>();
        _placementSettings = locator.GetService<ISettingsService>().Load<PlacementSettings>();
        _vfx = locator.GetService<IVFXService>();
        _timeController = locator.GetService<ITimeController>();

        _windowService.Register(WindowType.EntityPlacer, IsOpened);
    }

    /// <summary>
    /// Begins a session. Passing a null existingView means a new entity is being placed, which can
    /// only be bought on confirm; cannotBeDeleted hides the delete button.
    /// </summary>
    public void PlaceEntity(PhysicalEntity entity, EntityView existingView, bool cannotBeDeleted)
    {
        _entity = entity;
        _isBeingMoved = existingView != null;

        if (_isBeingMoved)
        {
            _draggableEntityView = existingView.gameObject;
            _draggableVisualEntity = existingView.VisualGameObject;
            _rotation = existingView.Rotation;
            // The matrix is rotated to the view's current rotation so that removing the entity
            // clears the same cells it filled.
            _collisionMatrix = entity.CollisionMatrix.RotateCollisionMatrix(_rotation);
            _collisionService.RemoveEntity(existingView, _collisionMatrix);
            if (IsDecoration)
            {
                _decorationService.RemoveDecorationAura(existingView.GetComponent<DecorationView>());
            }

            // Moves the placer onto the view and reparents only the visual, so dragging moves the
            // visual while the view's root stays put until the entity is confirmed or cancelled.
            transform.position = existingView.Position;
            _draggableVisualEntity.transform.SetParent(transform);
            foreach (var rend in _draggableVisualEntity.GetComponentsInChildren<Renderer>())
            {
                // A non-zero outline marks the object as selected; confirm and cancel set it back
                // to 0.
                rend.material.SetFloat("_OutlineWidth", OUTLINE_WIDTH);
            }
        }
        else
        {
            _rotation = Quaternion.identity;
            _collisionMatrix = entity.CollisionMatrix.Clone();
            var position = Camera.main.GetPositionAtMiddleOfCamera();
            // Centred matrices move the spawn point back by half a step on x and z.
            if (_collisionMatrix.Centered)
            {
                position -= new Vector3(CollisionMatrix.HALF_STEP, 0f, CollisionMatrix.HALF_STEP);
            }
            transform.position = position;
            _draggableVisualEntity = Instantiate(entity.VisualPrefab, transform);
        }

        _draggableVisualEntity.transform.localPosition = Vector3.zero;
        _draggableVisualEntity.transform.localRotation = _rotation;

        // The drag subscription is tied to the Draggable component through AddTo, so destroying
        // that component on confirm or cancel also ends the subscription.
        var draggable = _draggableVisualEntity.AddComponent<Draggable>();
        draggable.DragTransform = transform;
        draggable.DragStep = CollisionMatrix.COLLISION_TO_WORLD;
        draggable.OnDrag().Subscribe(_ => OnDragged()).AddTo(draggable);

        // Delete appears only for a moved object whose deletion is allowed; cancel is hidden only
        // for a new purchase when DisableCancelOnPurchasedObject is set.
        _confirmWidget.IsDeleteButtonVisible = _isBeingMoved && !cannotBeDeleted && !DisableDeleteOnMovedObject;
        _confirmWidget.IsCancelButtonVisible = _isBeingMoved || !DisableCancelOnPurchasedObject;
        _confirmWidget.gameObject.SetActive(true);

        // Speech bubbles are hidden for the session, and Cleanup shows them again.
        var customers = Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>().Customers;
        foreach (var customer in customers)
        {
            customer.ShowSpeechBubble(false);
        }

        _timeController.Pause(true);
        IsOpened.Value = true;
        // An initial check makes the confirm button and highlights match the spawn position before
        // any drag happens.
        OnDragged();
    }

    private void OnDragged()
    {
        CurrentPosition.Value = transform.position;
        CheckPlace();
        HighlightDecorationAura();
    }
    

    private void OnDestroy()
    {
        _confirmWidget.Confirmed -= ConfirmPlaceAndClose;
        _confirmWidget.Canceled -= CancelPlaceAndClose;
        _confirmWidget.Deleted -= DeleteAndClose;
        _confirmWidget.RotateRight -= RotateRight;
    }

    /// <summary>
    /// Does nothing when no session is active, because Cleanup sets _entity to null.
    /// </summary>
    public void ForceCancelPlacement()
    {
        if (_entity == null)
            return;

        CancelPlaceAndClose();
    }
    
    public GameObject GetConfirmWidgetButton()
    {
        return _confirmWidget.ConfirmButton.gameObject;
    }

    private void ConfirmPlaceAndClose()
    {
        var entityPosition = transform.position;
        // Flattens the position onto the floor plane before it is stored.
        entityPosition.y = 0;

        // Category label used for analytics and purchases, with machine as the fallback.
        string entityType = "machine";
        if (_entity is Furniture)
        {
            entityType = "furniture";
        }
        else if (_entity is Decoration)
        {
            entityType = "decor";
        }

        if (!_isBeingMoved)
        {
            if (_entity is IPurchasable asPurchasable)
            {
                PurchasableEntityData purchasable = asPurchasable.GetPurchasable();

                // Copied into locals so the purchase callback does not read fields that Cleanup or
                // a later session changes.
                PhysicalEntity entity = _entity;
                Quaternion rotation = _rotation;
                Action onAddedAction = () =>
                {
                    CreateNewEntity(entity, entityPosition, rotation);
                };

                var purchaseService = Singleton<ServiceLocator>.Instance.GetService<IPurchaseService>();
                // The new entity is created only inside the purchase callback.
                purchaseService.Purchase(purchasable.CoinsCost, purchasable.GemsCost, onAddedAction, entityType,
                    asPurchasable.GetName(), "-");
            }
        }
        else
        {
            _analytics.TrackEntityPlaced(entityType, _entity.Name, _isBeingMoved);
            
            // The root takes the visual's world rotation; the visual is then reparented and reset
            // to local identity, so it ends up at the same world pose.
            _draggableEntityView.transform.position = entityPosition;
            _draggableEntityView.transform.rotation = _draggableVisualEntity.transform.rotation;
            _draggableVisualEntity.transform.SetParent(_draggableEntityView.transform);
            _draggableVisualEntity.transform.localRotation = Quaternion.identity;
            _draggableVisualEntity.transform.localPosition = Vector3.zero;

            var renderers = _draggableVisualEntity.GetComponentsInChildren<Renderer>();
            foreach (var rend in renderers)
            {
                rend.material.SetFloat("_OutlineWidth", 0f);
            }

            Destroy(_draggableVisualEntity.GetComponent<Draggable>());
            // Set to null so that Cleanup does not destroy the visual, which now belongs to the
            // view.
            _draggableVisualEntity = null;

            _collisionService.AddEntity(_draggableEntityView.GetComponent<EntityView>(), _collisionMatrix, false);

            if (IsDecoration)
            {
                _decorationService.AddDecorationAura(_draggableEntityView.GetComponent<
                    DecorationView>());
            }
        }

        _vfx.Play(VFX.DustOnPlacement, transform.position);
        _soundService.PlaySfx("Placement");

        HideHighlight();
        Cleanup();
        _timeController.Pause(false);
        // The gym layout has changed, so the nav mesh is rebuilt.
        _gymNavMeshBuilderService.UpdateNavMesh(false);
        IsOpened.Value = false;
    }

    private void CreateNewEntity(PhysicalEntity entity, Vector3 entityPosition, Quaternion entityRotation)
    {
        var entityView = _gym.CreateEntityInsideGymAt(entity, entityPosition,
            entityRotation);

        if (entity is Decoration)
        {
            ((Decoration) entity).OnEntityPlaced();
            _decorationService.AddDecorationAura(entityView.GetComponent<
                DecorationView>());
        }
    }

    private void RotateRight()
    {
        Rotate(90);
    }

    /// <summary>
    /// The turn is applied on the left, about world up, and the matrix is rotated by the same step,
    /// which keeps the footprint matching the visual; four RotateRight calls bring both back to
    /// where they began.
    /// </summary>
    private void Rotate(float angle)
    {
        var rotationRelative = Quaternion.AngleAxis(angle, Vector3.up);
        _rotation = rotationRelative * _rotation;
        _draggableVisualEntity.transform.localRotation = _rotation;
        _collisionMatrix = _collisionMatrix.RotateCollisionMatrix(rotationRelative);
        
        CheckPlace();
        HighlightDecorationAura();
    }
    
    void CheckPlace()
    {
        if (_entity == null)
            return;
        EnablePlace(CheckIfCanPlace());
    }

    /// <summary>
    /// The three passes mark blocked cells in one shared array with one entry per matrix cell: no
    /// floor, overlap with another entity, and the wrong floor type. Any single marked cell forbids
    /// placement.
    /// </summary>
    private bool CheckIfCanPlace()
    {
        if (_entity == null)
            return false;

        var collisions = new bool[_collisionMatrix.Matrix.Length];

        _collisionService.GetNoFloorCollisions(transform.position, _collisionMatrix, 0, collisions);

        _collisionService.GetEntityCollisions(transform.position, _collisionMatrix, 0, collisions);

        var expectedFloor = _entity.GetExpectedFloorType();
        _collisionService.GetCollisionsFloorAtOfType(transform.position, _collisionMatrix, expectedFloor, 0,
            collisions);

        var layer = IsDecoration ? GameLayer.Decoration : GameLayer.Default;
        // The previous highlight is cleared before the new one is drawn, so stale cells do not
        // remain after a drag.
        _highlightService.HideHighlight(layer);
        _highlightService.HighlightCollisions(transform.position, _collisionMatrix, collisions, layer);

        return !collisions.Any(b => b);
    }

    private void EnablePlace(bool enable)
    {
        _confirmWidget.IsConfirmButtonEnabled = enable;
    }

    /// <summary>
    /// Refund equals the price times PercentOfPriceRedeemedOnDeletion, cut down to an int: for
    /// example 100 coins at 0.5 gives 50 coins. A gem price wins over a coin price, and its gem
    /// refund is converted into coins. Entities that are not purchasable refund 0.
    /// </summary>
    private void DeleteAndClose()
    {
        var dialog = Singleton<ServiceLocator>.Instance.GetService<IConfirmationDialogBoxController>();
        var flyingTextService = Singleton<ServiceLocator>.Instance.GetService<IFlyingTextService>();
        var coinService = Singleton<ServiceLocator>.Instance.GetService<ICoinsService>();
        var gems = Singleton<ServiceLocator>.Instance.GetService<IGemsPopupService>();

        int coinsToGain = 0;
        if (_entity is IPurchasable asPurchasable)
        {
            var purchasable = asPurchasable.GetPurchasable();
            if (purchasable.GemsCost > 0)
            {
                coinsToGain = gems.GemsToCoins((int) (purchasable.GemsCost * _placementSettings.PercentOfPriceRedeemedOnDeletion));
            }
            else
            {
                coinsToGain = (int) (purchasable.CoinsCost * _placementSettings.PercentOfPriceRedeemedOnDeletion);
            }
        }
      
        var flyingTextFromSelling = new FlyingTextOptions
        {
            Type = FlyingTextType.Coins,
            Value = coinsToGain,
            WorldPos = transform.position + Vector3.up * 2f
        };
        
        // Runs only from the dialog's callback, so the session stays open until that callback
        // fires.
        Action cleanUpAndUnpause = () =>
        {
            HideHighlight();
            Cleanup();
            _timeController.Pause(false);
            IsOpened.Value = false;
        };

        dialog.ShowPopup(
            _placementSettings.ConfirmDeletionTitle,
            string.Format(_placementSettings.ConfirmDeletionContent, _entity.Name,
                CurrencyFormatter.CurrencyToString(coinsToGain, 1).TrimEnd(' ')),
            () =>
            {
                coinService.Add(CoinsVerb.Reward, coinsToGain, true);
                flyingTextService.ShowFlyingText(flyingTextFromSelling);

                (_entity as Decoration)?.OnEntityRemoved();
                _gym.RemoveEntity(_draggableEntityView);
                Destroy(_draggableEntityView);
                
                cleanUpAndUnpause();
            });
    }

    /// <summary>
    /// A new entity is simply discarded by Cleanup. A moved one has its visual returned to the
    /// root, and its matrix is rotated by the gap between the root's rotation and the visual's, so
    /// the footprint matches the original orientation again before it is re-registered. This path
    /// does not clear IsOpened; CancelPlaceAndClose does that.
    /// </summary>
    private void CancelPlace()
    {
        if (!_isBeingMoved)
        {
            HideHighlight();
            Cleanup();
            _timeController.Pause(false);
            IsOpened.Value = false;
            return;
        }

        var deltaRot = _draggableEntityView.transform.rotation *
                       Quaternion.Inverse(_draggableVisualEntity.transform.rotation);

        _draggableVisualEntity.transform.parent = _draggableEntityView.transform;
        _draggableVisualEntity.transform.localPosition = Vector3.zero;
        _draggableVisualEntity.transform.localRotation = Quaternion.identity;
        Destroy(_draggableVisualEntity.GetComponent<Draggable>());

        var renderers = _draggableVisualEntity.GetComponentsInChildren<Renderer>();
        foreach (var rend in renderers)
        {
            rend.material.SetFloat("_OutlineWidth", 0f);
        }

        _draggableVisualEntity = null;
        _collisionMatrix = _collisionMatrix.RotateCollisionMatrix(deltaRot);
        _collisionService.AddEntity(_draggableEntityView.GetComponent<EntityView>(), _collisionMatrix, false);
        if (IsDecoration)
        {
            _decorationService.AddDecorationAura(_draggableEntityView.GetComponent<DecorationView>());
        }

        HideHighlight();
        Cleanup();
        _timeController.Pause(false);
    }

    private void CancelPlaceAndClose()
    {
        CancelPlace();
        IsOpened.Value = false;
    }

    /// <summary>
    /// Destroys the visual only if it was not handed back to a view. _isBeingMoved and _rotation
    /// are left as they are, and the next PlaceEntity overwrites them.
    /// </summary>
    private void Cleanup()
    {
        if (_draggableVisualEntity)
        {
            Destroy(_draggableVisualEntity);
            _draggableVisualEntity = null;
        }

        var customers = Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>().Customers;
        foreach (var customer in customers)
        {
            customer.ShowSpeechBubble(true);
        }

        _entity = null;
        _draggableEntityView = null;

        _confirmWidget.gameObject.SetActive(false);
    }
    

    /// <summary>
    /// Depends on _entity, so every caller runs it before Cleanup sets _entity to null.
    /// </summary>
    private void HideHighlight()
    {
        if (IsDecoration)
        {
            _decorationService.HideAuraHighlights();
        }
        else
        {
            _highlightService.HideHighlight(GameLayer.Default);
        }
    }

    private void HighlightDecorationAura()
    {
        if (IsDecoration)
        {
            _decorationService.HighlightAura((Decoration)_entity, transform.position, _rotation);
        }
    }

    private bool IsDecoration => _entity is Decoration;
}
