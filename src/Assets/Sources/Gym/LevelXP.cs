/*
 * Turns earned coins into experience and advances the player's level against per-level thresholds
 * loaded from settings. Init must run first: it resolves services, loads the thresholds and cloud
 * save data, and subscribes to coin changes, which Destroy undoes. Level and experience live in
 * the save data's reactive properties. A subject signals when progress is held back until
 * ascension.
 */
using System;
using System.Linq;
using Cloud;
using UniRx;

public class LevelXP : ILevelXPService
{
    private LevelXPSettings _settings;
    private ICoinsService _coins;
    private IAscensionService _ascensionService;

    private readonly Subject<Unit> _onAscensionNeededSubject;

    public LevelXP()
    {
        _onAscensionNeededSubject = new Subject<Unit>();
    }

    public PlayerCloudData State { get; private set; }

    public int ExperienceNeeded
    {
        get
        {
            // Level doubles as an index into the threshold array, so once it reaches the array
            // length the last threshold is reported instead.
            return IsMaxLevelReached() ? _settings.LevelXP.Last() : _settings.LevelXP[Level.Value];
        }
    }

    public ReactiveProperty<int> Level
    {
        get { return State.SaveGame.Level; }
    }

    public ReactiveProperty<int> Experience
    {
        get { return State.SaveGame.Experience; }
    }

    public IObservable<Unit> OnLostXPBecauseOfAscension()
    {
        return _onAscensionNeededSubject;
    }

    public void Init()
    {
        ISettingsService settings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
        _coins = Singleton<ServiceLocator>.Instance.GetService<ICoinsService>();
        _ascensionService = Singleton<ServiceLocator>.Instance.GetService<IAscensionService>();
        ICloudLoadSaveService cloudLoadSaveService = Singleton<ServiceLocator>.Instance.GetService<ICloudLoadSaveService>();


        _settings = settings.Load<LevelXPSettings>();
        State = cloudLoadSaveService.GetPlayerData();

        _coins.CoinsChanged += OnCoinsChanged;
    }

    public void Destroy()
    {
        _coins.CoinsChanged -= OnCoinsChanged;
    }

    public void Add(long gainedXP)
    {
        if (IsMaxLevelReached())
            return;

        Experience.Value += (int) gainedXP;

        if (Experience.Value >= ExperienceNeeded)
        {
            // When ascension blocks progress, experience is clamped to the threshold and
            // subscribers are notified instead of levelling up.
            if (_ascensionService.IsStuckUntilAscension())
            {
                Experience.Value = ExperienceNeeded;
                _onAscensionNeededSubject.OnNext(Unit.Default);
                return;
            }

            // Only one level is gained per call, with the surplus carried over: with thresholds
            // [100, 200], level 0 and 90 XP, adding 30 gives level 1 and 20 XP.
            int newXPValue = Experience.Value - ExperienceNeeded;
            Level.Value++;

            if (IsMaxLevelReached())
            {
                Experience.Value = 0;
            }
            else
            {
                Experience.Value = newXPValue;
            }
        }
    }

    void OnCoinsChanged(CoinsVerb verb, long coinsChange)
    {
        // Only earned coins count toward experience.
        if (verb != CoinsVerb.Earn)
            return;

        Add(coinsChange);
    }

    private bool IsMaxLevelReached()
    {
        return Level.Value >= _settings.LevelXP.Length;
    }
}
