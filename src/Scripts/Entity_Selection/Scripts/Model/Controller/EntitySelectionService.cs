/*
 * Tracks what the player has selected, either a world object with an entity or staff view, or a
 * regular customer. It outlines the selected object, passes it to the selection widgets and points
 * the camera at it. Selecting through SelectedEntityView or SelectedRegularCustomer sets IsOpened
 * or IsRegularSelectionOpen to true. When either window property becomes false, the LateInit
 * subscriptions clear the matching selection. Init must run before LateInit, because it creates
 * both reactive properties and the disposable set those subscriptions use. Every unscaled tick
 * closes the entity window once the selected object leaves the gym bounds.
 */
using UniRx;
using UnityEngine;

namespace EntitySelection
{

    public class EntitySelectionService : IEntitySelectionService, IInitializable, ILateInitializable, ITickable, IDestroyable
    {
        /// <summary>
        /// Written to each renderer's "_OutlineWidth" shader float when outlining; hiding writes 0
        /// instead.
        /// </summary>
        private const float OUTLINE_WIDTH = 0.03f;

        /// <summary>
        /// Null means no entity is selected, and Tick returns early while it is null.
        /// </summary>
        private ISelectableEntityView _selectedEntityView = null;


        private RegularCustomerSelectionWidget.IRegularCustomerSelectionWidgetController _regularCustomerSelectionController;

        private IEntitySelectionController _entitySelectionController;

        private IStaffSelectionController _staffSelectionController;


        /// <summary>
        /// Created in Init, collects the LateInit subscriptions and is disposed in Destroy.
        /// </summary>
        private CompositeDisposable _disposables;

        /// <summary>
        /// Remembers which customer is outlined so the outline can be removed later; the getter
        /// below does not read it.
        /// </summary>
        private RegularCustomer _selectedRegularCustomer = null;

        public ReactiveProperty<bool> IsRegularSelectionOpen { get; set; }
        public ReactiveProperty<bool> IsOpened { get; set; }

        /// <summary>
        /// The getter reads the widget controller's SelectedRegular and casts it to the concrete
        /// RegularCustomerModel, so it reports whatever the widget holds, not
        /// _selectedRegularCustomer.
        /// </summary>
        public RegularCustomer SelectedRegularCustomer
        {
            get
            {
                RegularCustomerSelectionWidget.IRegularCustomerModel model = RegularCustomerSelectionController.SelectedRegular.Value;
                return model == null ? null : ((RegularCustomerSelectionWidget.RegularCustomerModel)model).RegularCustomer;
            }
            set
            {
                if (value != null)
                {

                    // Removes the previous outline first so only one customer is outlined;
                    // reselecting the same customer hides and then re-shows it, leaving it
                    // outlined.
                    if (_selectedRegularCustomer != null)
                    {
                        HideTargetOutline(_selectedRegularCustomer.VisualModel);
                    }

                    _selectedRegularCustomer = value;
                    ShowTargetOutline(_selectedRegularCustomer.VisualModel);
                    RegularCustomerSelectionController.SelectedRegular.Value = new RegularCustomerSelectionWidget.RegularCustomerModel(value);

                    // A regular customer gets a single camera focus on its current position, while
                    // an entity view is tracked continuously through Track.
                    _cameraTrackingService.FocusOn(_selectedRegularCustomer.transform.position);

                    IsRegularSelectionOpen.Value = true;

                }
                else
                {
                    // Clearing does not set IsRegularSelectionOpen to false, because this branch
                    // is itself reached from the false handler OnOpenRegularSelection.
                    if (_selectedRegularCustomer != null)
                    {
                        HideTargetOutline(_selectedRegularCustomer.VisualModel);
                    }

                    RegularCustomerSelectionController.SelectedRegular.Value = null;
                    _selectedRegularCustomer = null;
                }
            }
        }

        public ISelectableEntityView SelectedEntityView
        {
            get
            {
                return _selectedEntityView;
            }
            set
            {
                if (value != null)
                {
                    if (_selectedEntityView != null)
                    {
                        HideTargetOutline(_selectedEntityView.gameObject);
                    }
                    _selectedEntityView = value;
                    ShowTargetOutline(_selectedEntityView.gameObject);

                    // A view may carry an entity, a staff member or both; each controller gets
                    // null for the part that is missing, which hides that panel.
                    EntitySelectionController.Select(_selectedEntityView.EntityView != null ? new EntityModel(_selectedEntityView.EntityView) : null);
                    StaffSelectionController.Select(_selectedEntityView.StaffMemberView != null ? new StaffModel(_selectedEntityView.StaffMemberView) : null);

                    _cameraTrackingService.Track(_selectedEntityView.gameObject);

                    IsOpened.Value = true;


                }
                else
                {
                    if (_selectedEntityView != null)
                    {
                        HideTargetOutline(_selectedEntityView.gameObject);
                    }

                    // Clearing here does not stop the camera; OnOpenEntitySelection calls
                    // StopTracking right after setting this to null.
                    _selectedEntityView = null;
                    EntitySelectionController.Select(null);

                    StaffSelectionController.Select(null);
                }
            }
        }

        private ICameraTrackingService _cameraTrackingService;
        private IWindowService _windowService;
        private IGymService _gymService;

        private ITimeService _timeService;

        /// <summary>
        /// Resolves services, creates the window properties, registers them with the window service
        /// and registers for ticks; LateInit and Tick depend on all of this.
        /// </summary>
        public void Init()
        {
            var locator = Singleton<ServiceLocator>.Instance;
            _cameraTrackingService = locator.GetService<ICameraTrackingService>();
            _windowService = locator.GetService<IWindowService>();
            _gymService = locator.GetService<IGymService>();
            _timeService = locator.GetService<ITimeService>();
            _disposables = new CompositeDisposable();

            IsOpened = new ReactiveProperty<bool>();
            IsRegularSelectionOpen = new ReactiveProperty<bool>();
            _windowService.Register(WindowType.EntitySelect, IsOpened);
            _windowService.Register(WindowType.RegularSelect, IsRegularSelectionOpen);
            _timeService.RegisterForTick(this, TimeGroup.Unscaled);
        }

        /// <summary>
        /// A UniRx ReactiveProperty sends its current value to each new subscriber, so both
        /// handlers run once with false here. That clears both selections and stops camera
        /// tracking, which resolves the selection controllers through the service locator.
        /// </summary>
        public void LateInit()
        {
            IsOpened.Subscribe(OnOpenEntitySelection).AddTo(_disposables);
            IsRegularSelectionOpen.Subscribe(OnOpenRegularSelection).AddTo(_disposables);
        }

        /// <summary>
        /// The null checks let this run even if Init never ran. The entity reference is dropped
        /// without removing its outline or notifying the controllers.
        /// </summary>
        public void Destroy()
        {
            if (_timeService!= null)
            {
                _timeService.UnregisterFromTick(this, TimeGroup.Unscaled);
            }

            _selectedEntityView = null;

            _disposables?.Dispose();
        }


        public void Tick(float deltaTime)
        {

            if (_selectedEntityView == null)
            {
                return;
            }
            Vector3 entityPosition = _selectedEntityView.gameObject.transform.position;
            var bounds = _gymService.GymBounds;
            // Xbound and Zbound hold minimum in x and maximum in y, and height is ignored.
            // Example: Xbound (0, 20) and an entity at x = 21 sets IsOpened to false, which clears
            // the selection.
            if(entityPosition.x < bounds.Xbound.x || entityPosition.x > bounds.Xbound.y || entityPosition.z < bounds.Zbound.x || entityPosition.z > bounds.Zbound.y)
            {
                IsOpened.Value = false;
            }
        }

        private void ShowTargetOutline(GameObject go)
        {
            // GetComponentsInChildren includes the object itself. Accessing renderer.material
            // gives each renderer its own material instance, so the outline does not change shared
            // materials.
            Renderer[] renderers = go.GetComponentsInChildren<Renderer>();

            foreach (Renderer renderer in renderers)
            {
                renderer.material.SetFloat("_OutlineWidth", OUTLINE_WIDTH);
            }

        }

        private void HideTargetOutline(GameObject go)
        {
            Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
            foreach (Renderer renderer in renderers)
            {
                renderer.material.SetFloat("_OutlineWidth", 0);
            }
        }

        /// <summary>
        /// The three controllers are looked up on first use rather than in Init, so they only need
        /// to be registered by the first selection or clear.
        /// </summary>
        private RegularCustomerSelectionWidget.IRegularCustomerSelectionWidgetController RegularCustomerSelectionController
        {
            get
            {
                if (_regularCustomerSelectionController == null)
                {
                    _regularCustomerSelectionController = Singleton<ServiceLocator>.Instance.GetService<RegularCustomerSelectionWidget.IRegularCustomerSelectionWidgetController>();
                }
                return _regularCustomerSelectionController;
            }

        }

        private IEntitySelectionController EntitySelectionController
        {
            get
            {
                if (_entitySelectionController == null)
                {
                    _entitySelectionController = Singleton<ServiceLocator>.Instance.GetService<IEntitySelectionController>();
                }
                return _entitySelectionController;
            }
        }

        private IStaffSelectionController StaffSelectionController
        {
            get
            {
                if (_staffSelectionController == null)
                {
                    _staffSelectionController = Singleton<ServiceLocator>.Instance.GetService<IStaffSelectionController>();
                }
                return _staffSelectionController;
            }
        }

        private void OnOpenRegularSelection(bool open)
        {
            if (!open)
            {
                SelectedRegularCustomer = null;
            }
        }

        /// <summary>
        /// Closing the entity window clears the selection and stops camera tracking; opening needs
        /// no work here.
        /// </summary>
        private void OnOpenEntitySelection(bool open)
        {
            if (!open)
            {
                SelectedEntityView = null;
                _cameraTrackingService.StopTracking();
            }
        }
    }
}
