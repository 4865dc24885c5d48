/*
 * View for one task row: a description, a progress bar and text, a list of reward views, and a
 * claim button that switches to a checkmark once done. The controller fills the row through the
 * setters and listens to OnClaimButtonClicked. SetToDone is one-way, as nothing here sets _done
 * back to false.
 */
using MVC;
using Quests;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace TasksWidget
{
    public class TasksItemViewPresenter : BaseViewPresenter, ITaskItemViewPresenter
    {
        [SerializeField]
        private Image Background;
        [SerializeField]
        private Text Description;
        [SerializeField]
        private Text ProgressText;
        [SerializeField]
        private Image ProgressBar;
        [SerializeField]
        private Button ClaimButton;
        [SerializeField]
        private GameObject ClaimText;
        [SerializeField]
        private GameObject ClaimedCheckmark;
        [SerializeField]
        private Transform RewardsBase;

        [Header("Prefabs")]
        [SerializeField]
        private GameObject RewardInfoView;

        private IUnityService _unityService;
        private ThemeSettings _theme;
        private bool _done;

        IUnityService UnityService
        {
            get
            {
                if (_unityService == null)
                {
                    _unityService = ServiceLocator.Instance.GetService<IUnityService>();
                }
                return _unityService;
            }
        }

        /// <summary>
        /// Loaded from the settings service on first need, which here is only SetToDone.
        /// </summary>
        private ThemeSettings Theme
        {
            get
            {
                if (_theme == null)
                {
                    _theme = ServiceLocator.Instance.GetService<ISettingsService>().Load<ThemeSettings>();
                }
                return _theme;
            }
        }

        void Awake()
        {
            // Mirrors _done, so a row marked done before Awake ran keeps the checkmark instead of
            // showing the claim text.
            ClaimText.SetActive(!_done);
            ClaimedCheckmark.SetActive(_done);
        }

        public void SetDescription(string text)
        {
            Description.text = text;
        }

        public void SetProgress(float progress)
        {
            // Image fill amount, so callers pass a fraction from 0 to 1, such as 3/5 = 0.6.
            ProgressBar.fillAmount = progress;
        }

        public void SetProgressText(string progressText)
        {
            ProgressText.text = progressText;
        }

        public void SetRewards(RewardInfo[] rewards)
        {
            // Appends one reward view per entry; children already under RewardsBase are kept.
            foreach (var reward in rewards)
            {
                var rewardItem = UnityService.InstantiateView<DialogBox.IRewardDisplayViewPresenter>(RewardInfoView, RewardsBase);
                rewardItem.SetInfo(reward);
            }
        }

        public void SetClaimButtonEnabled(bool interactable)
        {
            ClaimButton.interactable = interactable;
        }

        public void SetToDone()
        {
            _done = true;
            ClaimText.SetActive(false);
            ClaimedCheckmark.SetActive(true);
            // Dims the row with the theme's inactive colour; nothing here restores the original
            // background.
            Background.color = Theme.InactiveColorBrighter;
        }

        public IObservable<Unit> OnClaimButtonClicked()
        {
            return ClaimButton.OnClickAsObservable();
        }
    }
}
