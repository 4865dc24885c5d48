/*
 * Drives the staff details panel: position, portrait, star rating and time left, plus three
 * slide-out panels for contract extension, training style and customer assignment. Each panel
 * slides horizontally through OpenCloseTotem. It keeps one DOTween tween per panel and completes a
 * running tween before starting the next. Button and check-mark arrays are indexed by the integer
 * value of ContractLength or TrainingStyle over indices 0 to 2, so the enum order must match the
 * inspector order. Awake caches the theme, the services and the closed x positions, and the tween,
 * price and instantiation methods depend on it.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MVC;
using System.Collections.Generic;

namespace EntitySelection
{
    public class StaffViewPresenter : EntityViewPresenter, IStaffViewPresenter
    {

        /// <summary>
        /// Root of the panel; ShowTotem activates it, and nothing in this class deactivates it.
        /// </summary>
        [SerializeField] private GameObject Base;

        [SerializeField] private Text StaffPosition;
        [SerializeField] private Image Portrait;

        /// <summary>
        /// Each child of this transform is one star; SetStars shows a prefix of them.
        /// </summary>
        [SerializeField] private Transform StarsPanel;
        [SerializeField] private Text TimeLeft;

        [Header("ContractExtensions")]
        [SerializeField] private RectTransform UnderTotemContractExtensions;
        [SerializeField] private Button ContractExtensionPanelOpenButton;
        /// <summary>
        /// This array and the two button arrays below are indexed by the ContractLength value and
        /// need at least three entries, because the stream methods loop over indices 0 to 2.
        /// </summary>
        [SerializeField] private Text[] ContractExtensionsPrices;
        [SerializeField] private Button[] ContractExtensionsButtons;
        [SerializeField] private Button[] ContractExtensionsConfirmButtons;

        [Header("TrainingStyle")]
        [SerializeField] private GameObject[] TrainingStyleCheckMarks;
        [SerializeField] private RectTransform UnderTotemTraingStyle;
        [SerializeField] private Button TraingStyleOpenButton;
        [SerializeField] private Button[] TraingStyleButtons;

        [Header("Assignment")]
        [SerializeField] private Button AssignmentOpenButton;
        [SerializeField] private RectTransform AssignmentUnderTotem;
        [SerializeField] private Transform AssignmentContent;

        /// <summary>
        /// Prefab instantiated under AssignmentContent, one copy per call to
        /// InstantiateRegularButtonViewPresenter.
        /// </summary>
        [SerializeField] private GameObject RegularCustomerButtonView;

        public void ShowTotem()
        {
            Base.SetActive(true);
        }

        public void SetStaffPosition(string text)
        {
            StaffPosition.text = text;
        }

        public void SetPortrait(Sprite sprite)
        {
            Portrait.sprite = sprite;
        }

        /// <summary>
        /// With stars 3 and five children, children 0 to 2 are shown and 3 to 4 hidden. A value at
        /// or above the child count shows all of them, and zero or less shows none.
        /// </summary>
        public void SetStars(int stars)
        {
            int length = StarsPanel.childCount;
            for (int i = 0; i < length; i++)
            {
                StarsPanel.GetChild(i).gameObject.SetActive(i < stars);
            }
        }

        public void SetTimeLeft(string text)
        {
            TimeLeft.text = text;
        }

        #region ContractExtensions
        public void OpenCloseContractExtensionPanel(bool open)
        {
            OpenCloseTotem(UnderTotemContractExtensions, open);
        }

        /// <summary>
        /// A confirm button that is still moving is killed with completion first, so the new tween
        /// starts from its finished position rather than mid-slide.
        /// </summary>
        public void OpenCloseContractConfirmButton(ContractLength contractLength, bool open)
        {
            int index = (int)contractLength;
            if (_confirmButtonAnim[index] != null && _confirmButtonAnim[index].IsPlaying())
            {
                _confirmButtonAnim[index].Kill(true);
            }

            // Every confirm button shares the closed x read from the first button in Awake, so all
            // three must rest at the same x. Opening targets that x plus 85.
            float anchoredX = _confirmButtonClosedX;
            if (open)
            {
                anchoredX += 85;
            }

            // SetSpeedBased turns 300 into units per second, so the 85-unit move takes about 0.28
            // s. The snapping flag rounds positions to whole values.
            _confirmButtonAnim[index] = ContractExtensionsConfirmButtons[index].GetComponent<RectTransform>().DOAnchorPosX(anchoredX, 300, true).SetSpeedBased();
        }

        /// <summary>
        /// Merges the three extension buttons into one stream that emits the ContractLength
        /// matching the clicked button's index. Copying i into contractLength gives each lambda its
        /// own value; capturing i directly would make every lambda see its final value, 3.
        /// </summary>
        public IObservable<ContractLength> OnContractExtensionButtonClicked()
        {
            IObservable<ContractLength>[] observables = new IObservable<ContractLength>[3];

            for (int i = 0; i < 3; i++)
            {
                ContractLength contractLength = (ContractLength)i;
                observables[i] = this.ContractExtensionsButtons[i].OnClickAsObservable().Select((Unit _) => { return contractLength; });
            }

            return Observable.Merge(observables);
        }

        /// <summary>
        /// Uses the same pattern over the confirm buttons, so this stream emits when a confirm
        /// button is pressed, not the first extension button.
        /// </summary>
        public IObservable<ContractLength> OnContractExtended()
        {
            IObservable<ContractLength>[] observables = new IObservable<ContractLength>[3];

            for (int i = 0; i < 3; i++)
            {
                ContractLength contractLength = (ContractLength)i;
                observables[i] = this.ContractExtensionsConfirmButtons[i].OnClickAsObservable().Select((Unit _) => { return contractLength; });
            }

            return Observable.Merge(observables);
        }

        public IObservable<Unit> OnContractExtensionOpenButtonClicked()
        {
            return ContractExtensionPanelOpenButton.OnClickAsObservable();
        }

        /// <summary>
        /// MainColor1 is the default color and NegativeColor is used when isRed. The method reads
        /// _theme, which Awake sets.
        /// </summary>
        public void SetExtensionPrice(ContractLength contractLength, string price, bool isRed)
        {

            int index = (int)contractLength;
            Text priceText = ContractExtensionsPrices[index];
            priceText.text = price;

            Color color = _theme.MainColor1;
            if (isRed)
            {
                color = _theme.NegativeColor;
            }

            priceText.color = color;
        }
        #endregion

        #region TrainingStyle

        /// <summary>
        /// Shows or hides the training-style and assignment open buttons together; panels that are
        /// already open are not closed here.
        /// </summary>
        public void ShowPersonalTrainerInfo(bool show)
        {
            TraingStyleOpenButton.gameObject.SetActive(show);
            AssignmentOpenButton.gameObject.SetActive(show);
        }

        public void OpenCloseTrainingStyle(bool open)
        {
            OpenCloseTotem(UnderTotemTraingStyle, open);
        }

        public IObservable<Unit> OnTrainingStyleOpenButtonClicked()
        {
            return TraingStyleOpenButton.OnClickAsObservable();
        }

        /// <summary>
        /// Only the check mark whose index equals the style's integer value is shown; a value
        /// outside 0 to 2 hides all three.
        /// </summary>
        public void SetTrainingStyle(TrainingStyle style)
        {
            for (int i = 0; i < 3; i++)
            {
                TrainingStyleCheckMarks[i].SetActive(i == (int)style);
            }
        }

        public IObservable<TrainingStyle> OnTrainingStyleSelected()
        {
            // Copies the loop index into a local for each lambda, as in the contract streams.
            IObservable<TrainingStyle>[] clicks = new IObservable<TrainingStyle>[3];
            for (int i = 0; i < 3; i++)
            {
                TrainingStyle trainingStyle = (TrainingStyle)i;
                clicks[i] = TraingStyleButtons[i].OnClickAsObservable().Select((Unit _) => { return trainingStyle; });
            }

            return Observable.Merge(clicks);
        }
        #endregion

        #region Assignment

        public void OpenCloseAssignment(bool open)
        {
            OpenCloseTotem(AssignmentUnderTotem, open);
        }

        public IObservable<Unit> OnAssignmentOpenButtonClicked()
        {
            return AssignmentOpenButton.OnClickAsObservable();
        }

        /// <summary>
        /// Object.Destroy takes effect at the end of the frame, so code that counts children right
        /// after this call still sees the old buttons.
        /// </summary>
        public void ClearRegularButtonViewPresenters()
        {
            for (int i = AssignmentContent.childCount - 1; i >= 0; i--)
            {
                GameObject.Destroy(AssignmentContent.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Clones the prefab under AssignmentContent through the unity service and returns it as
        /// its presenter interface.
        /// </summary>
        public IRegularButtonViewPresenter InstantiateRegularButtonViewPresenter()
        {
            return _unityService.InstantiateView<IRegularButtonViewPresenter>(RegularCustomerButtonView, AssignmentContent);
        }

        #endregion

        private ThemeSettings _theme;
        private IUnityService _unityService;

        /// <summary>
        /// Holds the last tween started for each panel, so a panel toggled mid-slide can complete
        /// its running tween first. Finished tweens stay stored, and the IsPlaying check skips
        /// them.
        /// </summary>
        private Dictionary<RectTransform, Tween> _underTotemAnims;
        /// <summary>
        /// One slot per ContractLength; each slot stays null until that confirm button first moves.
        /// </summary>
        private Tween[] _confirmButtonAnim;
        /// <summary>
        /// Read from the contract extension panel only but used for all three panels, so they must
        /// share the same closed x in the layout.
        /// </summary>
        private float _underTotemClosedX;
        private float _confirmButtonClosedX;

        /// <summary>
        /// Closed positions are captured here, before any tween moves the panels. Reading them
        /// during an animation would shift the baseline that every later open and close uses.
        /// </summary>
        private void Awake()
        {
            _theme = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<ThemeSettings>();
            _confirmButtonAnim = new Tween[3];
            _underTotemClosedX = UnderTotemContractExtensions.anchoredPosition.x;
            _confirmButtonClosedX = ContractExtensionsConfirmButtons[0].GetComponent<RectTransform>().anchoredPosition.x;
            _underTotemAnims = new Dictionary<RectTransform, Tween>();
            _unityService = Singleton<ServiceLocator>.Instance.GetService<IUnityService>();
        }

        /// <summary>
        /// Slides a panel to the shared closed x, or to 110 units right of it when open; a closed x
        /// of -110, for example, gives an open target of 0. A tween still playing on the same panel
        /// is completed first so the two do not fight over anchoredPosition.x.
        /// </summary>
        private void OpenCloseTotem(RectTransform totem, bool open)
        {
            Tween under = null;
            if (_underTotemAnims.ContainsKey(totem))
            {
                under = _underTotemAnims[totem];
            }

            if (under != null && under.IsPlaying())
            {
                under.Kill(true);
            }

            float anchoredX = _underTotemClosedX;
            if (open)
            {
                anchoredX += 110;
            }

            // At 300 units per second, the 110-unit slide takes about 0.37 s.
            under = totem.DOAnchorPosX(anchoredX, 300, true).SetSpeedBased();


            // The new tween replaces any stored one for this panel, whether or not the key was
            // present.
            if (!_underTotemAnims.ContainsKey(totem))
            {
                _underTotemAnims.Add(totem, under);
            }
            else
            {
                _underTotemAnims[totem] = under;
            }


        }


    }
}
