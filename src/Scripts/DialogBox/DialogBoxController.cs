/*
 * Queues reward and plain message dialogs and shows them one at a time through a single view
 * presenter. Each Show method enqueues an item and calls DisplayNextMessage, which does nothing
 * while a dialog is up. Displaying a dialog sets IsMessageShown. The presenter's OnClose resets it
 * and pulls the next item, so the queue advances only through OnClose.
 */
using System;
using System.Collections.Generic;
using Quests;
using UniRx;

namespace DialogBox
{
    public class DialogBoxController : IDialogBoxController, IService
    {
        private readonly Queue<IDialogBoxInfo> _queue;
        private readonly IDialogBoxViewPresenter _viewPresenter;
        private readonly ISoundService _soundService;
        private readonly IVFXService _vfx;
        
        public ReactiveProperty<bool> IsMessageShown { get; private set; }

        public DialogBoxController(IDialogBoxViewPresenter viewPresenter)
        {
            _viewPresenter = viewPresenter;
            // Starts hidden without animation.
            _viewPresenter.ShowHideImmediately(false);
            _soundService = Singleton<ServiceLocator>.Instance.GetService<ISoundService>();
            _vfx = Singleton<ServiceLocator>.Instance.GetService<IVFXService>();
            _queue = new Queue<IDialogBoxInfo>();

            IsMessageShown = new ReactiveProperty<bool>(false);

            _viewPresenter.OnCloseButtonClicked().Subscribe(_ => {
                // Only requests the hide; clearing IsMessageShown and advancing the queue wait for
                // OnClose.
                _viewPresenter.ShowHide(false);
            }).AddTo(_viewPresenter);

            _viewPresenter.OnClose().Subscribe(_ => {
                IsMessageShown.Value = false;
                DisplayNextMessage();
            }).AddTo(_viewPresenter);
        }

        public void ShowRewardDialogBox(string description, RewardInfo[] rewards)
        {
            // A missing VFX service skips the confetti but still plays the sound.
            if (_vfx != null)
            {
                // Effects play at enqueue time, even when the dialog waits behind others.
                _vfx.Play(VFX.RewardConfetti, default(UnityEngine.Vector3));
            }

            _soundService.PlaySfx(SoundNames.FANFARE);

            _queue.Enqueue(new RewardDialogBoxInfo
            {
                Description = description,
                Rewards = rewards
            });
            DisplayNextMessage();
        }

        public void ShowMessageBox(string title, string description)
        {
            _queue.Enqueue(new MessageBoxInfo
            {
                Description = description,
                Title = title
            });
            DisplayNextMessage();
        }

        /// <summary>
        /// Marker type that lets both info structs share one queue. The structs are boxed on
        /// enqueue and unboxed by the casts in DisplayNextMessage.
        /// </summary>
        private interface IDialogBoxInfo
        {
        }

        private struct RewardDialogBoxInfo : IDialogBoxInfo
        {
            public RewardInfo[] Rewards;
            public string Description;
        }

        private struct MessageBoxInfo : IDialogBoxInfo
        {
            public string Title;
            public string Description;
        }

        private void DisplayNextMessage()
        {
            // Keeps one dialog at a time; an empty queue changes nothing.
            if (IsMessageShown.Value || _queue.Count == 0)
            {
                return;
            }

            var data = _queue.Dequeue();

            if (data is RewardDialogBoxInfo)
            {
                DisplayRewardDialogBox((RewardDialogBoxInfo) data);
            }
            else if (data is MessageBoxInfo)
            {
                DisplayMessageBox((MessageBoxInfo) data);
            }
        }

        private void DisplayRewardDialogBox(RewardDialogBoxInfo data)
        {
			_viewPresenter.SetTitle("REWARDS");

            IRewardsContentViewPresenter rewardsContentViewPresenter = _viewPresenter.InstantiateRewardsContentView();
            rewardsContentViewPresenter.SetDescription(data.Description);

            // One display is built per reward; an empty array shows only the description.
            foreach (var rewardInfo in data.Rewards)
            {
                IRewardDisplayViewPresenter rewardDisplayViewPresenter = rewardsContentViewPresenter.InstantiateRewardDisplayView();
                rewardDisplayViewPresenter.SetInfo(rewardInfo);
            }

            // Set before showing, so Show calls made during display only queue.
            IsMessageShown.Value = true;
            _viewPresenter.ShowHide(true);
        }

        private void DisplayMessageBox(MessageBoxInfo data)
        {
            _viewPresenter.SetTitle(data.Title);

            IMessageBoxViewPresenter messageBoxViewPresenter = _viewPresenter.InstantiateMessageBoxViewPresenter();
            messageBoxViewPresenter.SetDescription(data.Description);

            IsMessageShown.Value = true;
            _viewPresenter.ShowHide(true);
        }
    }
}
