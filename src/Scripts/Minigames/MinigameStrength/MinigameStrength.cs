/*
 * Runs a stop-the-pointer minigame: the pointer rises toward a top checkpoint, and each click
 * stops it and scores by the checkpoint band it is in. Clicking the start button arms a
 * preparation countdown, and Tick, driven by the time service in unscaled time, launches the
 * rising tween when that countdown expires. Each click spends an attempt, scores, and lowers the
 * pointer. It then either waits to rise again, faster than before, or after the last attempt waits
 * FinishUpAnimationDuration and sends the results. _pointerTween is non-null from the start of a
 * rise until the click that ends it, and CanPlayerClick reports exactly that.
 */
using System.Collections.Generic;
using DG.Tweening;
using DialogBox;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Minigames
{
    public class MinigameStrength : Minigame, IMinigameStrength, ITickable, IDestroyable
    {
        [SerializeField] private Text TopText;
        [SerializeField] private RectTransform Pointer;
        [SerializeField] private GameObject StartGameButton;
        [Tooltip("BotCenter,TopCenter,BotMiddle,TopMiddle,BotEnd,TopEnd")]
        [SerializeField] private List<Transform> CheckPoints;

        private MinigameStrengthSettings _minigameSettings;
        private ITimeService _timeService;
        private float _timer;

        private bool _waitAndPlay;
        private bool _waitAndEnd;

        /// <summary>
        /// World y of each checkpoint, captured once in Start in tooltip order. Entries 0 and 1
        /// bound the green zone and 2 and 3 the yellow zone; the pointer drops to entry 4 and rises
        /// to entry 5.
        /// </summary>
        private float[] _keyPoints;

        private bool _gameStarted;

        private Tween _pointerTween;

        public override void StartMinigame(Competition competition)
        {
            base.StartMinigame(competition);
            _currentCompetition = competition;

            gameObject.SetActive(true);
            _attemptsLeft.Value = _minigameSettings.StopAttempts;
            _score = 0;

            IDialogBoxController dialogBoxController = ServiceLocator.Instance.GetService<IDialogBoxController>();
            dialogBoxController.ShowMessageBox(_minigameSettings.GameTitle, _minigameSettings.Instructions);
            StartGameButton.SetActive(true);
        }

        public override InputReceiverSettings GetInputModules()
        {
            return new InputReceiverSettings()
            {
                ClickableNonObjects = new List<IClickable>()
                {
                    new StrengthClickModule(this)
                }
            };
        }

        public void OnStartButtonClicked()
        {
            _gameStarted = true;
            StartGameButton.SetActive(false);
            WaitAndPlay();
        }

        /// <summary>
        /// Kills the rise before reading the pointer's y, so the score uses the position where the
        /// click stopped it. Both branches clear _pointerTween, so CanPlayerClick stays false while
        /// the pointer drops.
        /// </summary>
        public void OnPointerClick()
        {
            _attemptsLeft.Value--;
            _pointerTween.Pause();
            _pointerTween.Kill();
            Evaluate(Pointer.position.y);
            if (_attemptsLeft.Value > 0)
            {
                Restart();
            }
            else
            {
                _pointerTween = null;
                AnimatePointerDown().OnComplete(() => WaitAndEnd());
            }
        }

        public bool HasGameStarted()
        {
            return _gameStarted;
        }

        public bool CanPlayerClick()
        {
            return _pointerTween != null;
        }

        void Start()
        {
            _minigameSettings = ServiceLocator.Instance.GetService<ISettingsService>().Load<MinigameStrengthSettings>();
            SetHint(_minigameSettings);
            _timeService = ServiceLocator.Instance.GetService<ITimeService>();
            _timeService.RegisterForTick(this, TimeGroup.Unscaled);
            _keyPoints = new float[CheckPoints.Count];
            for (int i = 0; i < _keyPoints.Length; i++)
            {
                _keyPoints[i] = CheckPoints[i].position.y;
            }
            // Updates the tries text whenever the attempt count changes; AddTo ties the
            // subscription to this component's lifetime.
            _attemptsLeft.Subscribe(ShowTriesLeft).AddTo(this);
            gameObject.SetActive(false);
            HidePointsPopup();
        }

        public void Destroy()
        {
            _timeService.UnregisterFromTick(this, TimeGroup.Unscaled);
        }

        /// <summary>
        /// Runs in the unscaled tick group, so the countdowns ignore Time.timeScale, as the tweens
        /// do through SetUpdate(true).
        /// </summary>
        public void Tick(float deltaTime)
        {
            if(_timer > 0f)
            {
                _timer -= deltaTime;
            }

            if(_waitAndPlay && _timer <= 0f)
            {
                _waitAndPlay = false;
                _pointerTween = AnimatePointerUp();
            }

            if(_waitAndEnd && _timer <= 0f)
            {
                _waitAndEnd = false;
                _gameStarted = false;
                SendResults(_minigameSettings.ResultsTitle, _minigameSettings.ResultsContents);
                OnMinigameEnd();
            }
        }

        void Restart()
        {
            _pointerTween = null;
            AnimatePointerDown().OnComplete(() => WaitAndPlay());
        }

        void WaitAndPlay()
        {
            _timer = _minigameSettings.PreparationAnimationDuration;

            _waitAndPlay = true;
        }

        /// <summary>
        /// Speed grows with the attempts already used: InitPointerSpeed * (1 + used *
        /// SpeedIncreasePerGame). Example: InitPointerSpeed 2, SpeedIncreasePerGame 0.5 and one
        /// attempt used give 3. SetSpeedBased makes this value units per second rather than a
        /// duration.
        /// </summary>
        Tween AnimatePointerUp()
        {
            var speed = _minigameSettings.InitPointerSpeed + _minigameSettings.InitPointerSpeed *
                (_minigameSettings.StopAttempts - _attemptsLeft.Value) * _minigameSettings.SpeedIncreasePerGame;
            return Pointer.DOMoveY(_keyPoints[5], speed).SetEase(Ease.OutExpo).SetSpeedBased(true).SetUpdate(true);
        }

        Tween AnimatePointerDown()
        {
            var speed = _minigameSettings.InitPointerSpeed + _minigameSettings.InitPointerSpeed * 
                (_minigameSettings.StopAttempts - _attemptsLeft.Value) * _minigameSettings.SpeedIncreasePerGame;
            // The drop moves at six times the current rise speed with linear easing. The click has
            // already counted its attempt, so this speed matches the next rise.
            return Pointer.DOMoveY(_keyPoints[4], speed * 6).SetEase(Ease.Linear).SetSpeedBased(true).SetUpdate(true);
        }

        void WaitAndEnd()
        {
            _timer = _minigameSettings.FinishUpAnimationDuration;

            _waitAndEnd = true;
        }

        /// <summary>
        /// Green is checked first, so a position inside both bands counts as green. Band edges are
        /// exclusive, and anything outside both bands gets the red score.
        /// </summary>
        void Evaluate(float yPos)
        {
            int score = 0;
            if (yPos > _keyPoints[0] && yPos < _keyPoints[1])
            {
                score = _minigameSettings.PointsGreenZone;
            }
            else if (yPos > _keyPoints[2] && yPos < _keyPoints[3])
            {
                score = _minigameSettings.PointsYellowZone;
            }
            else
            {
                score = _minigameSettings.PointsRedZone;
            }

            _score += score;

            // The popup keeps its own x and takes the pointer's anchored y, so it appears level
            // with where the pointer stopped.
            var position = new Vector2(PointsPopUp.rectTransform.anchoredPosition.x, Pointer.anchoredPosition.y);
            MakePointPopUp(score, position);
        }

        void ShowTriesLeft(int attemptsLeft)
        {
            TopText.text = string.Format(_minigameSettings.TriesLeft, attemptsLeft);
        }
    }
}
