/*
 * View side of the tournament window. It exposes setters for texts, images and buttons, and it
 * exposes button clicks as UniRx streams. It also keeps two pooled lists of child views: regular
 * customers and competitions. For each list the caller hides every child with the DisableAll
 * method and then asks for views by index. An existing child at that index is reactivated and
 * reused; otherwise a new one is created from the prefab through IUnityService. The service is
 * fetched in Awake, so Awake must run before a list grows.
 */
using System;
using MVC;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace TournamentWindow
{
    public class TournamentWindowViewPresenter : BaseWindowViewPresenter, ITournamentWindowViewPresenter
    {
        [SerializeField]
        private GameObject Base;
        [SerializeField]
        private Transform RegularCustomersContent;
        [SerializeField]
        private RectTransform CompetitionsContent;
        [SerializeField]
        private Text AvailableTournaments;
        [SerializeField]
        private RegularCustomerViewPresenter SelectedRegular;
        [SerializeField]
        private Image SelectedCustomerPortrait;
        [SerializeField]
        private Text SelectedCustomerPlayAttempts;
        [SerializeField]
        private Button SelectedCustomerButton;
        [SerializeField]
        private Button BuyAttemptsButton;
        [SerializeField]
        private Text BuyAttemptsButtonPrice;

        /// <summary>
        /// After SetAttemptPrice exactly one of these two icons is active, which shows the currency
        /// of the price.
        /// </summary>
        [SerializeField]
        private GameObject BuyAttemptSoftCurrencyIcon;
        [SerializeField]
        private GameObject BuyAttemptHardCurrencyIcon;

        [Header("Prefabs")]
        [SerializeField]
        private GameObject RegularCustomerView;
        [SerializeField]
        private GameObject CompetitionView;

        private IUnityService _unityService;

        public void OpenClose(bool open)
        {
            Base.SetActive(open);
        }

        public void SetAvailableTournaments(string text)
        {
            AvailableTournaments.text = text;
        }

        public void DisableAllRegularCustomerViews()
        {
            for (int i = 0; i < RegularCustomersContent.childCount; i++)
            {
                var childTransform = RegularCustomersContent.GetChild(i);
                var regularCustomerViewPresenter = childTransform.GetComponent<RegularCustomerViewPresenter>();
                // Children are hidden rather than destroyed, so later lookups by index can reuse
                // them.
                regularCustomerViewPresenter.gameObject.SetActive(false);
            }
        }

        public IRegularCustomerViewPresenter GetRegularCustomerViewAt(int index)
        {
            IRegularCustomerViewPresenter regularCustomerView;

            // Reuse path. For example, with 5 children, index 2 reactivates the third child, and
            // index 5 creates a sixth.
            if (RegularCustomersContent.childCount > index)
            {
                var childTransform = RegularCustomersContent.GetChild(index);
                childTransform.gameObject.SetActive(true);
                regularCustomerView = childTransform.GetComponent<IRegularCustomerViewPresenter>();
            }
            else
            {
                // A new instance becomes the last child. Indices must therefore be requested in
                // ascending order without gaps to keep each index matched to its child position.
                regularCustomerView = _unityService.InstantiateView<IRegularCustomerViewPresenter>(RegularCustomerView, RegularCustomersContent);
            }


            return regularCustomerView;
        }

        public void DisableAllCompetitionsViews()
        {
            for (int i = 0; i < CompetitionsContent.childCount; i++)
            {
                var childTransform = CompetitionsContent.GetChild(i);
                var competitionViewPresenter = childTransform.GetComponent<CompetitionViewPresenter>();
                competitionViewPresenter.gameObject.SetActive(false);
            }
        }

        public ICompetitionViewPresenter GetCompetitionViewAt(int index)
        {
            ICompetitionViewPresenter competitionView;
            if (CompetitionsContent.childCount > index)
            {
                var childTransform = CompetitionsContent.GetChild(index);
                childTransform.gameObject.SetActive(true);
                competitionView = childTransform.GetComponent<ICompetitionViewPresenter>();
            }
            else
            {
                // Same reuse-or-create rule as for regular customers.
                competitionView = _unityService.InstantiateView<ICompetitionViewPresenter>(CompetitionView, CompetitionsContent);
            }

            return competitionView;
        }

        public void CompetitionsScrollToIndex(int index)
        {
            ScrollHelper.VerticalScrollToIndex(CompetitionsContent, index, 400f, null);
        }

        /// <summary>
        /// Presenter for the selected regular's detail area; it is assigned in the inspector rather
        /// than taken from the pool.
        /// </summary>
        public IRegularCustomerViewPresenter SelectedRegularViewPresenter => SelectedRegular;

        public void SetSelectedRegularPortrait(Sprite portrait)
        {
            SelectedCustomerPortrait.sprite = portrait;
        }

        public void SetSelectedRegularPlayAttempts(string text)
        {
            SelectedCustomerPlayAttempts.text = text;
        }

        public void SetJoinPlayButtonInteractable(bool interactable)
        {
            SelectedCustomerButton.interactable = interactable;
        }

        public void SetSelectedRegularButtonText(string text)
        {
            // Includes inactive children when looking up the label.
            SelectedCustomerButton.GetComponentInChildren<Text>(true).text = text;
        }

        /// <summary>
        /// Each call returns a stream over the button's onClick, so every subscriber receives every
        /// click.
        /// </summary>
        public IObservable<Unit> OnJoinPlayButtonClicked()
        {
            return SelectedCustomerButton.OnClickAsObservable();
        }

        public IObservable<Unit> OnBuyAttemptsButtonClicked()
        {
            return BuyAttemptsButton.OnClickAsObservable();
        }

        public void SetBuyAttemptsButtonActive(bool active)
        {
            BuyAttemptsButton.gameObject.SetActive(active);
        }

        public void SetAttemptPrice(int price, bool isHardCurrency)
        {
            BuyAttemptSoftCurrencyIcon.SetActive(!isHardCurrency);
            BuyAttemptHardCurrencyIcon.SetActive(isHardCurrency);
            // The price is shown as a plain integer with no formatting.
            BuyAttemptsButtonPrice.text = price.ToString();
        }

        void Awake()
        {
            _unityService = Singleton<ServiceLocator>.Instance.GetService<IUnityService>();
        }
    }
}
