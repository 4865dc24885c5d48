/*
 * Drives game speed and elapsed-time bookkeeping. Awake registers the controller as a service, and
 * Start looks up the scaled time group, the player save data and the build flag that shows or
 * hides the UI. Each scaled tick adds deltaTime to the saved elapsed time and server time and
 * refreshes the labels. Pause requests from any caller are counted, so the provider's time scale
 * stays 0 until every pause is released and otherwise uses the selected speed step.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Cloud;

public class TimeController : MonoBehaviour, ITimeController, ITickable
{
    [SerializeField] private GameObject Base;
    [SerializeField] private Button PlayButton;
    [SerializeField] private Button PauseButton;
    [SerializeField] private Text TotalTimeText;
    [SerializeField] private Text TimeScaleText;

    private readonly float[] TIME_SCALES = {0, 0.25f, 1, 2, 5, 10};
    private ITimeProvider _timeProvider;
    private ITimeService _timeService;
    private PlayerCloudData _playerCloudData;

    private bool _pausedByThis;
    
    private int _pauseCounter;
    private int _timeScaleIndex;

    private void Awake()
    {
        ServiceLocator.Instance.RegisterService(this);
        _pauseCounter = 0;
        // Index 2 selects the 1x entry, so play starts at normal speed.
        _timeScaleIndex = 2;
        _pausedByThis = false;
    }

    private void Start()
    {
        _timeService = ServiceLocator.Instance.GetService<ITimeService>();
        _timeService.RegisterForTick(this, TimeGroup.Scaled);
        _timeProvider = _timeService.GetTimeProvider(TimeGroup.Scaled);
        var loadSaveService = ServiceLocator.Instance.GetService<ICloudLoadSaveService>();
        _playerCloudData = loadSaveService.GetPlayerData();
        BuildSettings buildSettings = ServiceLocator.Instance.GetService<ISettingsService>().Load<BuildSettings>();
        Base.SetActive(buildSettings.EnabledTimeController);
    }

    private void OnDestroy()
    {
        // Start may not have run if the object is destroyed early, which leaves no service to
        // unregister from.
        if (_timeService != null)
            _timeService.UnregisterFromTick(this, TimeGroup.Scaled);
    }

    public void Tick(float deltaTime)
    {
        if (Input.GetKeyDown(KeyCode.Space))
            OnPauseButtonClicked(!_pausedByThis);

        _playerCloudData.SaveGame.TimeSinceGameStart.Value += deltaTime;
        TimeScaleText.text = _timeProvider.timeScale.ToString();
        TotalTimeText.text = _playerCloudData.SaveGame.TimeSinceGameStart.ToString();
        ServerTime = ServerTime.AddSeconds(deltaTime);
    }

    public float TimeScale => TIME_SCALES[_timeScaleIndex];

    public ReactiveProperty<float> TimeSinceGameStart => _playerCloudData.SaveGame.TimeSinceGameStart;

    public bool IsPaused { get; private set; }

    private DateTime ServerTime
    {
        get => _playerCloudData.SaveGame.ServerTime;
        set => _playerCloudData.SaveGame.ServerTime = value;
    }

    public void Pause(bool stopTime)
    {
        if (stopTime)
            _pauseCounter++;
        else
            _pauseCounter--;

        // Example: another system pauses (count 1), then the button pauses (count 2) and resumes
        // (count 1), so the game stays paused.
        IsPaused = _pauseCounter > 0;
        _timeProvider.timeScale = IsPaused ? 0 : TimeScale;
    }

    public void OnPauseButtonClicked(bool shouldPause)
    {
        _pausedByThis = shouldPause;
        Pause(_pausedByThis);
        PlayButton.gameObject.SetActive(_pausedByThis);
        PauseButton.gameObject.SetActive(!_pausedByThis);
    }

    public void IncreaseGameSpeed()
    {
        ChangeTimeScale(1);
    }

    public void DecreaseGameSpeed()
    {
        ChangeTimeScale(-1);
    }
    
    private void ChangeTimeScale(int change)
    {
        // Clamped to indexes 0–5. Index 0 maps to scale 0, which halts time without setting
        // IsPaused.
        _timeScaleIndex = Mathf.Clamp(_timeScaleIndex + change, 0, TIME_SCALES.Length - 1);
        _timeProvider.timeScale = IsPaused ? 0 : TimeScale;
    }

}
