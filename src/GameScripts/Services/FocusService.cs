/*
 * Runs the tutorial focus overlay. A URI names the target; the service opens the window holding
 * it, scrolls to it if needed, pauses time and cuts a rectangle around it out of a darkening quad
 * drawn by a second camera, adding an arrow and text through the focus widget. Targets with
 * ExtraData -1 are scene objects reached by moving the camera. Others are UI elements reached
 * through a coroutine with timed waits. Next clicks complete queued quest checks one per click,
 * and Unfocus undoes the pause, overlay, tracking and the button and scroll-rect locks.
 */
using System;
using System.Collections.Generic;
using EntitySelection;
using HeadhunterWidget;
using MEC;
using ShopWidget;
using UniRx;
using UnityEngine;

namespace Tutorial
{
    public class FocusService : MonoBehaviour, IFocusService, IService
    {
        /// <summary>
        /// Its material's _PosXmin/_PosXmax/_PosYmin/_PosYmax floats bound the clear hole cut into
        /// the overlay.
        /// </summary>
        [SerializeField]
        GameObject Quad;

        /// <summary>
        /// Passed to the URI interpreter in Start as its default object.
        /// </summary>
        [SerializeField]
        GameObject DefaultFocusObject;

        [SerializeField]
        FocusInterfaceViewPresenter FocusWidget; 

        ICameraTrackingService _tracking;
        ITimeController _timeController;
        IWindowService _windowService;
        FocuserSettings _settings;
        IUriInterpreter _uriInterpreter;

        /// <summary>
        /// Set once a target is found and cleared by Unfocus. FocusObject checks it to unpause a
        /// focus that is still active.
        /// </summary>
        GameObject _focusTarget;
        string _focusUri;

        /// <summary>
        /// When true, the target's Button is re-enabled during focus and GetFocusTarget reports the
        /// target itself.
        /// </summary>
        bool _enableTargetButton;
        Vector2 _cameraFocusPosition;
        Vector3 _focus3dObjectTextPosition;

        /// <summary>
        /// Quest checks waiting for a Next click. Each click sets the oldest one to true.
        /// </summary>
        Queue<ReactiveProperty<bool>> _questCheckNextButtonQueue;

        /// <summary>
        /// When set before a focus, FocusOnly draws a drag arrow from the target toward this world
        /// point instead of the plain arrow, then clears it, so it lasts for one focus.
        /// </summary>
        public Nullable<Vector3> TutorialTargetPosition { get; set; }

        Camera _mainCam;
        Camera _grayoutCam;
        Material _material;

        /// <summary>
        /// True at shader level 30 or lower; the grayout camera then stays off during focus.
        /// </summary>
        bool _badShaderLevel;

        /// <summary>
        /// Horizontal gap between a 3D target's box and the arrow, scaled by
        /// UIPositioner.WidthFactor.
        /// </summary>
        const int ARROW_FOCUS_OFFSET = 80;
        int _screenWidth;
        int _screenHeight;

        FocusDetails _focusDetails;
        /// <summary>
        /// Kept so Unfocus can stop a focus still waiting on its timers.
        /// </summary>
        CoroutineHandle _focusWithDelay;


        void Awake()
        {
            // Registers in Awake but looks other services up in Start, so services that register
            // in their own Awake are found.
            Singleton<ServiceLocator>.Instance.RegisterService(this);
            _mainCam = Camera.main;
            _focusTarget = null;
            _questCheckNextButtonQueue = new Queue<ReactiveProperty<bool>>();
            _enableTargetButton = true;

            _grayoutCam = GetComponent<Camera>();

            _badShaderLevel = SystemInfo.graphicsShaderLevel <= 30;
            UIPositioner.Init();
        }

        void Start()
        {
            var serviceLocator = Singleton<ServiceLocator>.Instance;
            _tracking = serviceLocator.GetService<ICameraTrackingService>();
            _timeController = serviceLocator.GetService<ITimeController>();
            _windowService = serviceLocator.GetService<IWindowService>();
            _settings = serviceLocator.GetService<ISettingsService>().Load<FocuserSettings>();
            _uriInterpreter = serviceLocator.GetService<IUriInterpreter>();
            _uriInterpreter.SetDefaultObject(DefaultFocusObject);

            _material = Quad.GetComponent<Renderer>().material;
            _material.SetFloat("_Transparency", _settings.Transparency);
            // The overlay camera stays off until FocusOnly shows a target.
            _grayoutCam.enabled = false;

            _screenWidth = Screen.width;
            _screenHeight = Screen.height;
            // Screen point the camera brings 3D targets to. The 3D text goes at the horizontally
            // mirrored point; for example, width 1080 and fraction 0.3 put the target at x 324 and
            // the text at x 756.
            _cameraFocusPosition = new Vector2(_screenWidth * _settings.ScreenPosPercentOfWidth, _screenHeight * _settings.ScreenPosPercentOfHeight);
            _focusDetails = new FocusDetails(ARROW_FOCUS_OFFSET);
            _focus3dObjectTextPosition = _focusDetails.ScreenPointToUIPoint(new Vector3(_screenWidth - _cameraFocusPosition.x, _cameraFocusPosition.y));

            FocusWidget.ShowWidget(false);
            // AddTo(this) ends the subscription when this GameObject is destroyed.
            FocusWidget.OnNextButtonClicked().Subscribe(HandleNextClicked).AddTo(this);
        }

        void OnNextClicked()
        {
            // Without a pending quest check, a Next click only logs an error.
            if (_questCheckNextButtonQueue.Count > 0)
            {
                var nextClicked = _questCheckNextButtonQueue.Dequeue();
                nextClicked.Value = true;
            }
            else
            {
                Debug.LogError("You have enabled the 'Next' button without a quest check to stop/conitnue focusing after the button was clicked");
            }
        }

        void HandleNextClicked(Unit unit)
        {
            OnNextClicked();
        }

        public void FocusObject(string uri, string text = "", bool showButtonNext = false, bool enableTargetButton = true, bool changeOpenWindow = true)
        {
            // An active focus had paused time. Unpause here; FocusOnly pauses again once the new
            // target is shown.
            if (_focusTarget != null)
                _timeController.Pause(false);

            _enableTargetButton = enableTargetButton;

            // Clears the previous hole and hides arrow and text so nothing stale shows while the
            // new target is being reached.
            DarkenFullScreen();

            _focusUri = uri.ToLower();
            FocusWidget.SetText(text);
            FocusWidget.ShowNextButton(showButtonNext);
            _uriInterpreter.SetUpDataFromUri(_focusUri);
            // Buttons and scroll rects stay locked for the whole focus until Unfocus restores
            // them.
            _uriInterpreter.DisableAllButtons();
            _uriInterpreter.EnableAllScrollRects(false);

            //No UI element, -1 extra data is a 3d object in the scene so we do not need to delay for opening up a window
            if (_uriInterpreter.TargetData.ExtraData == -1)
            {
                _focusTarget = _uriInterpreter.GetObjectFromRequestedUri();

                if (_focusTarget == null)
                {
                    Debug.LogError("Path does not exist: " + uri);
                    return;
                }

                if (changeOpenWindow)
                {
                    _windowService.OpenWindowAndCloseAllOthers(_uriInterpreter.TargetData.WindowType);
                }
                // FocusOnly is handed to the tracking service as its execute callback instead of
                // being called here.
                FocusAndMoveCamera(_focusTarget);
            }
            else
            {
                // The handle replaces any earlier one, so Unfocus stops only the latest delayed
                // focus.
                _focusWithDelay = Timing.RunCoroutine(FocusWithDelay(changeOpenWindow));
            }
        }

        /// <summary>
        /// Opening and scrolling each reapply the locks and then wait 0.4 s before the target is
        /// looked up or framed.
        /// </summary>
        IEnumerator<float> FocusWithDelay(bool changeOpenWindow)
        {
            if (changeOpenWindow)
            {
                OpenUIWindow(_uriInterpreter.TargetData);       //open the UI window where our target is if not already opened
                _uriInterpreter.DisableAllButtons();
                _uriInterpreter.EnableAllScrollRects(false);
                yield return Timing.WaitForSeconds(0.4f);  //we wait some time to give the window some time to pop open before trying to scroll to our item
            }
            // Looked up only after the window has had its time to open.
            _focusTarget = _uriInterpreter.GetObjectFromRequestedUri();
            if (_focusTarget == null)
            {
                Debug.LogError("An item in the URI is misspelled or does not exist");
                yield break;
            }

            if (_uriInterpreter.TargetData.ItemIndex != -1)     //if we have ItemIndex is -1 we do not need to scroll to position item directly
            {
                ScrollToUIItem(_uriInterpreter.TargetData);     //scroll and extend windows if necessary open on an item
                _uriInterpreter.DisableAllButtons();
                _uriInterpreter.EnableAllScrollRects(false);
                yield return Timing.WaitForSeconds(0.4f);   //we wait some time to give the window some time to scroll and change its form    
            }
            FocusOnly(_focusTarget);
        }

        /// <summary>
        /// With the target button disabled, reports this object instead of the target.
        /// </summary>
        public GameObject GetFocusTarget()
        {
            return _enableTargetButton ? _focusTarget : gameObject;
        }

        void FocusAndMoveCamera(GameObject target)
        {
            // Zooms out and moves the target to _cameraFocusPosition before the focus callback
            // runs.
            var details = new CameraTrackingService.FocusDetails
            {
                shouldZoomOut = true,
                screenPos = _cameraFocusPosition,
                execute = () => FocusOnly(target)
            };

            _tracking.FocusOn(target.transform.position, details);
        }

        void FocusOnly(GameObject target)
        {
            _timeController.Pause(true);

            _grayoutCam.enabled = !_badShaderLevel;

            var screenPos = Vector3.zero;
            var focusOffset = Vector2.zero;
            // Half-size of the hole. This 50 by 50 default stays when a 3D target has no IFocuser.
            var focusSize = new Vector2(50, 50);

            if (_enableTargetButton)
            {
                _uriInterpreter.EnableTargetButton(target.GetComponent<UnityEngine.UI.Button>());
            }

            // Target is a UI element
            if (target.layer == LayerMask.NameToLayer("UI"))
            {
                var rectInfo = UIPositioner.GetRectTransformPositionAndSize(target.GetComponent<RectTransform>());

                // Rect size plus border, scaled by HeightFactor and halved because the hole
                // extends both ways from the centre. Example: a 200 by 100 rect with border 20
                // becomes 110 by 60 times HeightFactor.
                focusSize = (rectInfo.Size + _settings.BorderForUIElements) * UIPositioner.HeightFactor / 2.0f;
                screenPos = rectInfo.ScreenPos;
                
                // Arrow
                var arrow = _focusDetails.CalculateArrowPosAndDirection(screenPos, focusSize);
                FocusWidget.SetArrowPositionAndDirection(arrow, new Vector3(0, 0, arrow.z));
                
                // Text
                FocusWidget.SetTextPosition(_focusDetails.CalculateTextPosition(screenPos));        
            }
                
            // Target is 3D object
            else
            {
                //if our target is not a UI element the target element should have a script containing it's focus information
                var focuser = target.GetComponent<IFocuser>();
                if (focuser == null)
                {
                    Debug.LogWarning("Focuser component not added to " + target.name);
                }
                else
                {
                    // Focuser width and height are halved like the UI case, and offsets are scaled
                    // by the same width and height factors.
                    focusSize = new Vector2(focuser.FocusWidth / 2.0f * UIPositioner.WidthFactor, focuser.FocusHeight / 2.0f * UIPositioner.HeightFactor);
                    focusOffset = new Vector2(focuser.OffsetX * UIPositioner.WidthFactor, focuser.OffsetY * UIPositioner.HeightFactor);
                }
                
                screenPos = _mainCam.WorldToScreenPoint(target.transform.position);
                
                // Arrow
                var screenArrowOffset = screenPos - (new Vector3(focusSize.x + focusOffset.x + ARROW_FOCUS_OFFSET * UIPositioner.WidthFactor, -focusOffset.y, 0));
                // The arrow sits to the left of the box at half-width plus x offset plus the
                // scaled gap, and its y follows the focuser's vertical offset.
                FocusWidget.SetArrowPositionAndDirection(_focusDetails.ScreenPointToUIPoint(screenArrowOffset), Vector3.zero);
                
                // Text
                FocusWidget.SetTextPosition(_focus3dObjectTextPosition);
            }
            
            //See if we set a tutorial target to point to or just a target with a next button
            if (!TutorialTargetPosition.HasValue)
            {
                FocusWidget.ShowArrow(true);
            }
            else
            {               
                Vector3 target3DPosition = TutorialTargetPosition??Vector3.zero;
                var screenDragTarget = _focusDetails.ScreenPointToUIPoint(_mainCam.WorldToScreenPoint(target3DPosition));
                var screenArrow = _focusDetails.ScreenPointToUIPoint(screenPos);
                FocusWidget.ShowDragArrow(screenArrow, screenDragTarget);
                FocusWidget.ShowArrow(false);
                // Cleared so the next focus shows the plain arrow unless the position is set
                // again.
                TutorialTargetPosition = null;
            }
            
            FocusWidget.ShowText(true);
            FocusWidget.ShowWidget(true);

            // Hole bounds are centre plus offset, plus or minus the half-size. Example: centre
            // (500, 300), no offset and half-size (60, 40) give x 440 to 560 and y 260 to 340.
            _material.SetFloat("_PosXmin", screenPos.x + focusOffset.x - focusSize.x);
            _material.SetFloat("_PosXmax", screenPos.x + focusOffset.x + focusSize.x);
            _material.SetFloat("_PosYmin", screenPos.y + focusOffset.y - focusSize.y);
            _material.SetFloat("_PosYmax", screenPos.y + focusOffset.y + focusSize.y);
        }

        void OpenUIWindow(FocusData focusData)
        {
            // Listed types just open their window, and Shop and RegularSelect get extra setup.
            // EntitySelect only logs, and a type not listed does nothing.
            switch (focusData.WindowType)
            {
                case WindowType.None:
                case WindowType.Tournament:
                case WindowType.Headhunter:
                case WindowType.HeadhunterDialog:
                case WindowType.RegularShop:
                case WindowType.RegularSelectButton:
                case WindowType.Settings:
                case WindowType.GemShop:
                    _windowService.OpenWindowAndCloseAllOthers(focusData.WindowType);
                    break;
                case WindowType.Shop:
                    OpenAndScrollShopItem(focusData);
                    break;
                case WindowType.RegularSelect:
                    OpenRegularSelect();
                    break;
                case WindowType.EntitySelect:
                    Debug.LogError("Not requested to be implemented");
                    break;
            }
        }

        void ScrollToUIItem(FocusData focusData)
        {
            // Only Shop, Tournament and Headhunter scroll. Shop goes through OpenAndScrollShopItem
            // again with the same data.
            switch (focusData.WindowType)
            {
                case WindowType.Shop:
                    OpenAndScrollShopItem(focusData);
                    break;
                case WindowType.Tournament:
                    ScrollTournamentItem(focusData);
                    break;
                case WindowType.Headhunter:
                    OpenAndSelectHeadhunterItem(focusData);
                    break;
            }
        }

        void DarkenFullScreen()
        {
            // Equal min and max at -10 leave a zero-size hole outside the screen.
            _material.SetFloat("_PosXmin", -10);
            _material.SetFloat("_PosXmax", -10);
            _material.SetFloat("_PosYmin", -10);
            _material.SetFloat("_PosYmax", -10);
            FocusWidget.ShowArrow(false);
            FocusWidget.ShowText(false);
        }

        void OpenRegularSelect()
        {
            var selectionService = Singleton<ServiceLocator>.Instance.GetService<IEntitySelectionService>();
            var visitDirectorService = Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>();
            // Opens the selection by picking the first regular customer, so RegularCustomers must
            // not be empty.
            selectionService.SelectedRegularCustomer = visitDirectorService.RegularCustomers[0];
        }

        void OpenAndScrollShopItem(FocusData focusData)
        {
            //ExtraData 0 = bottom ScrollRect; 1 = top ScrollRect
            //ItemIndex = where in the scrollview it is; 

            //If no index is given we only need to open the window
            if (focusData.ItemIndex == -1)
            {
                // ItemIndex -1 only opens the shop. Otherwise ExtraData is cast to the ShopSection
                // to open at.
                Singleton<ServiceLocator>.Instance.GetService<IShopController>().IsOpened.Value = true;
            }
            else
            {
                Singleton<ServiceLocator>.Instance.GetService<IShopController>().OpenShopAt((ShopSection)focusData.ExtraData, focusData.ItemIndex);
            }
        }

        void OpenAndSelectHeadhunterItem(FocusData focusData)
        {
            //We cannot select a headhunter from here
            if (focusData.ExtraData != 1) return;
            // ExtraData 1 opens the item option at ItemIndex; any other value returns without
            // acting.
            Singleton<ServiceLocator>.Instance.GetService<IHeadHunterController>().OpenHeadhunterItemOptionAt(focusData.ItemIndex);
        }

        void ScrollTournamentItem(FocusData focusData)
        {
            //ExtraData 1 = type competition, 2 = type schedule
            //ItemIndex = where in the scrollview it is

            if (focusData.ExtraData == 1)
            {
                Singleton<ServiceLocator>.Instance.GetService<TournamentWindow.TournamentWindowController>().OpenAtCompetition(focusData.ItemIndex);
            }
            else if (focusData.ExtraData == 2)
            {
                // The schedule view only opens the window, and ExtraData other than 1 or 2 does
                // nothing.
                _windowService.OpenWindowAndCloseAllOthers(WindowType.Tournament);
            }
        }

        public void ContinueFocus(string text = "", bool showButtonNext = false, bool enableTargetButton = true)
        {
            // Changes text, the Next button and the target-button flag of the current focus
            // without a new lookup, camera move or overlay update.
            _enableTargetButton = enableTargetButton;
            FocusWidget.SetText(text);
            FocusWidget.ShowNextButton(showButtonNext);
        }

        public void Unfocus()
        {
            // Stopped first so a pending delayed focus cannot show its target after the focus is
            // undone.
            Timing.KillCoroutines(_focusWithDelay);
            FocusWidget.ShowWidget(false);
            _timeController.Pause(false);
            _tracking.StopTracking();
            _focusTarget = null;
            // Back to the default that each FocusObject or ContinueFocus call may override.
            _enableTargetButton = true;
            _grayoutCam.enabled = false;
            _uriInterpreter.RestoreAllButtons();
            _uriInterpreter.EnableAllScrollRects(true);
        }

        public void RegisterQuestCheck(ReactiveProperty<bool> questCheck)
        {
            // Checks are consumed in the order they were registered, one per Next click.
            _questCheckNextButtonQueue.Enqueue(questCheck);
        }

        public void HideDragArrow()
        {
            FocusWidget.HideDragArrow();
        }
    }
}
