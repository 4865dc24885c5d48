/*
 * Tracks the current competitions, which regulars have joined them, their play attempts, and the
 * medals the player has earned and displayed. Init gathers services and builds the list from data
 * already held by the cloud competitions request. LateInit then registers for unscaled ticks and
 * "UPDATE_COMPETITION" messages, which Destroy undoes. Per-regular subjects, created on first use,
 * push competition, attempt and result changes, and the public observables prepend the current
 * value with StartWith. About once a second Tick counts down end times; an expired joined
 * competition is removed, announced, has its results fetched and medal awarded, and the list is
 * reloaded from the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cloud;
using CompetitionResultsWindow;
using GameSparks.Api.Messages;
using Minigames;
using UniRx;
using UnityEngine;

public class Competitions : ICompetitionsService, IMedalsService, ITickable, IInitializable, IDestroyable, ILateInitializable, IService
{
    /// <summary>
    /// Medal counts saved with the player's cloud data. Each of the four dictionaries starts at
    /// zero for Bronze, Silver and Gold, so indexing those keys never finds a missing entry.
    /// </summary>
    public class CompetitionsState
    {
        /// <summary>
        /// The number of each medal the player has earned </summary>
        [System.Obsolete("Remove after v1.1 roll out")] 
        public Dictionary<Medal, int> MedalsEarned;
        /// <summary>
        /// The number of each medal the player currently has on display </summary>
        [System.Obsolete("Remove after v1.1 roll out")] 
        public Dictionary<Medal, int> MedalsDisplayed;

        /// <summary>
        /// Reactive counts that the service exposes as MedalsEarned and MedalsDisplayed, so
        /// subscribers see each change.
        /// </summary>
        public ReactiveDictionary<Medal, int> MedalsEarnedNew;
        public ReactiveDictionary<Medal, int> MedalsDisplayedNew;
        
		public CompetitionsState()
        {
			MedalsEarned = new Dictionary<Medal, int>() {
				{ Medal.Bronze, 0},
				{ Medal.Silver, 0},
				{ Medal.Gold, 0},
			};
			MedalsDisplayed = new Dictionary<Medal, int>() {
				{ Medal.Bronze, 0},
				{ Medal.Silver, 0},
				{ Medal.Gold, 0},
			};

            MedalsEarnedNew = new ReactiveDictionary<Medal, int>()
            {
				{ Medal.Bronze, 0},
				{ Medal.Silver, 0},
				{ Medal.Gold, 0}
            };
            MedalsDisplayedNew = new ReactiveDictionary<Medal, int>()
            {
				{ Medal.Bronze, 0},
				{ Medal.Silver, 0},
				{ Medal.Gold, 0}
			};
        }
    }


    /// <summary>
    /// Subjects keyed by regular name, created on first request by the Get...Subject helpers and
    /// never removed here. Subscribers therefore keep receiving values after a regular's
    /// competition ends and they join another.
    /// </summary>
    private readonly Dictionary<string, Subject<int>> _regularCompetitionResultSubjects = new Dictionary<string, Subject<int>>();
    private readonly Dictionary<string, Subject<Competition>> _regularCompetitionSubjects = new Dictionary<string, Subject<Competition>>();

    private readonly Dictionary<string, Subject<int>> _regularPlayAttemptsSubjects = new Dictionary<string, Subject<int>>();
    private readonly Dictionary<string, Subject<int>> _regularPurchasedAttemptsSubjects = new Dictionary<string, Subject<int>>();

    private IVisitDirectorService _visitDirectorService;
    private ITimeService _timeService;
    private ISettingsService _settingsService;
    private IAnalyticsService _analytics;
    private ICloudLoadSaveService _cloudLoadSaveService;
    private ICloudMessageService _cloudMessageService;
    private RegularHistory _regularHistory;

    /// <summary>
    /// Current competitions, rebuilt by LoadCompetitions. Tick also removes expired joined entries
    /// from this list.
    /// </summary>
    private List<Competition> _competitions;

    /// <summary>
    /// Seconds accumulated since the last countdown pass; the pass runs only once this reaches one
    /// second.
    /// </summary>
    private float _tickThrottle;

    private Subject<Tuple<string, int>> _onRegularNewResultSubject;
    private PlayerCloudData _playerCloudData;

    /// <summary>
    /// Read through the player data on every access, so it follows whichever save game the cloud
    /// data currently holds.
    /// </summary>
    private CompetitionsState State
    {
        get { return _playerCloudData.SaveGame.CompetitionsState; }
    }
    
    public ReactiveDictionary<Medal, int> MedalsEarned => State.MedalsEarnedNew;
    public ReactiveDictionary<Medal, int> MedalsDisplayed => State.MedalsDisplayedNew;

    /// <summary>
    /// Must run before the other members, because it fills the service references, the competition
    /// list and the new-result subject. The competitions come from the data the
    /// GetCompetitionsRequest instance already holds; the request is not executed here.
    /// </summary>
    public void Init()
    {
        _settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
        _visitDirectorService = Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>();
        _timeService = Singleton<ServiceLocator>.Instance.GetService<ITimeService>();
        _regularHistory = Singleton<ServiceLocator>.Instance.GetService<RegularHistory>();
        _cloudLoadSaveService = Singleton<ServiceLocator>.Instance.GetService<ICloudLoadSaveService>();
        _cloudMessageService = Singleton<ServiceLocator>.Instance.GetService<ICloudMessageService>();
        _analytics = Singleton<ServiceLocator>.Instance.GetService<IAnalyticsService>();

        _playerCloudData = _cloudLoadSaveService.GetPlayerData();

        _competitions = new List<Competition>();
        _onRegularNewResultSubject = new Subject<Tuple<string, int>>();

        GetCompetitionsRequest getCompetitionsEvent = _cloudLoadSaveService.GetRequest<GetCompetitionsRequest>();
        LoadCompetitions(getCompetitionsEvent.Data);
    }

    /// LateInit is to ensure ServiceLocator is complete
    public void LateInit()
    {
        _timeService.RegisterForTick(this, TimeGroup.Unscaled);
        _cloudMessageService.RegisterForMessage("UPDATE_COMPETITION", OnUpdateCompetitionsMessageReceived);
    }

    public void Destroy()
    {
        _timeService.UnregisterFromTick(this, TimeGroup.Unscaled);
        _cloudMessageService.UnregisterForMessage("UPDATE_COMPETITION");
    }

    /// <summary>
    /// Accumulates frame deltas and subtracts the whole amount from every end time once it reaches
    /// one second. For example, deltas of 0.6 and 0.5 lead to one subtraction of 1.1 on the second
    /// frame.
    /// </summary>
    public void Tick(float deltaTime)
    {
        _tickThrottle += deltaTime;
        if (_tickThrottle < 1f)
        {
            return;
        }

        // Iterates backwards because expired entries are removed from the list inside the loop.
        for (int i = _competitions.Count - 1; i >= 0; i--)
        {
            Competition c = _competitions[i];
            c.CompetitionEnd.Value -= _tickThrottle;

            if (c.CompetitionEnd.Value > 0)
            {
                continue;
            }

            // Only joined competitions are handled on expiry. Entries without a regular stay in
            // the list until the next reload.
            if (c.RegularCustomerName != null)
            {
                _competitions.Remove(c);

                string regularName = c.RegularCustomerName;
                // Pushing null and zero attempts makes OnIsInCompetitionChanged and
                // OnCanPlayMinigameChanged report false for this regular.
                GetCompetitionSubject(regularName).OnNext(null);
                GetPlayAttemptsSubject(regularName).OnNext(0);
                
                // Once results are fetched and any medal is granted, the whole list is reloaded as
                // if an update message had arrived.
                GetResultForCompetition(c).Subscribe(_ =>
                {
                    OnUpdateCompetitionsMessageReceived(null);
                });
            }
        }

        // Reset only after a full pass. Frames that total under one second return early and keep
        // adding to the total.
        _tickThrottle = 0f;
    }

    public List<Competition> GetCompetitions()
    {
        return _competitions;
    }

    /// <summary>
    /// Returns the first competition whose type and equipment stat both match, or null when none
    /// do.
    /// </summary>
    public Competition GetCompetition(CompetitionType competitionType, StatName statName)
    {
        return _competitions.FirstOrDefault(c => c.Type == competitionType && c.Equipment.CompetitionStat == statName);
    }

    /// <summary>
    /// Emits whether the regular has attempts left. It starts from the stored count, or 0 when the
    /// regular has not joined, then follows each pushed count; 1 gives true and 0 gives false.
    /// </summary>
    public IObservable<bool> OnCanPlayMinigameChanged(string regularName)
    {
        IObservable<int> playAttemptsObservable = GetPlayAttemptsSubject(regularName);
        Competition competition = GetCompetition(regularName);

        if (competition != null)
        {
            playAttemptsObservable = playAttemptsObservable.StartWith(competition.PlayAttempts);
        }
        else
        {
            playAttemptsObservable = playAttemptsObservable.StartWith(0);
        }

        return playAttemptsObservable.Select(playAttempts =>
        {
            return playAttempts > 0;
        });
    }

    /// <summary>
    /// Spends one attempt, publishes the new count, then hands the competition to the minigames
    /// service. The regular must already be in a competition.
    /// </summary>
    public void PlayMinigame(string regularName)
    {
        Competition competition = _competitions.FirstOrDefault(c => c.RegularCustomerName != null && c.RegularCustomerName.Equals(regularName));
        competition.PlayAttempts--;
        GetPlayAttemptsSubject(regularName).OnNext(competition.PlayAttempts);

        IMinigamesService minigamesService = Singleton<ServiceLocator>.Instance.GetService<IMinigamesService>();
        minigamesService.StartMinigame(regularName, competition);
    }

    /// <summary>
    /// Entries without a regular are filtered out first, so a null regularName never matches an
    /// unjoined competition.
    /// </summary>
    public Competition GetCompetition(string regularName)
    {
        return _competitions.Where(c => c.RegularCustomerName != null).FirstOrDefault(c => c.RegularCustomerName == regularName);
    }

    /// <summary>
    /// Starts with whether the regular is currently joined, then follows pushes. JoinCompetition
    /// pushes the competition, and Tick pushes null on expiry.
    /// </summary>
    public IObservable<bool> OnIsInCompetitionChanged(string regularName)
    {
        Competition competition = GetCompetition(regularName);
        return GetCompetitionSubject(regularName).Select(c => c != null).StartWith(competition != null);
    }

    public IObservable<Tuple<string, int>> OnRegularNewResult()
    {
        return _onRegularNewResultSubject;
    }

    /// <summary>
    /// Assigns the regular to the matching competition locally, then publishes its competition, its
    /// attempt counts and a zero result. It then logs the entry and sends the state with
    /// JoinCompetitionRequest. First throws if no regular with this name is in the visit director's
    /// list.
    /// </summary>
    public void JoinCompetition(string regularName, CompetitionType competitionType, StatName statName)
    {
        RegularCustomer regular = _visitDirectorService.RegularCustomers.First(r => r.Name.Equals(regularName));

        Competition competition = GetCompetition(competitionType, statName);
        competition.RegularCustomerName = regular.Name;

        GetCompetitionSubject(regularName).OnNext(competition);
        GetPlayAttemptsSubject(regularName).OnNext(competition.PlayAttempts);
        GetPurchasedAttemptsSubject(regularName).OnNext(competition.PurchasedAttempts);
        GetResultSubject(regularName).OnNext(0);
        
        _regularHistory.AddHistoryLog(new CompetitionLogEntered { CustomerName = regular.Name, CompetitionName = string.Format("{0} {1}", competitionType, statName) });

        JoinCompetitionRequest joinCompetitionEvent = new JoinCompetitionRequest();
        joinCompetitionEvent.Execute(competition)
            .Subscribe(_ => {
                Debug.Log("Successfully joined competition!");
            });
    }

    /// <summary>
    /// True while more medals of this kind were earned than are displayed; for example, 3 earned
    /// and 2 displayed allows one more.
    /// </summary>
    public bool CanReserveForDisplay(Medal medal)
    {
        int earned = MedalsEarned[medal];
        int displayed = MedalsDisplayed[medal];

        return earned - displayed > 0;
    }

    public void ReserveForDisplay(Medal medal)
    {
        if (!CanReserveForDisplay(medal))
        {
            throw new UnityException("Medal cannot be reserved for display!");
        }

        MedalsDisplayed[medal]++;
    }

    public void ReturnFromDisplay(Medal medal)
    {
        MedalsDisplayed[medal]--;
    }

    /// <summary>
    /// Scales the regular's stat for this equipment by the bonus as a percentage. For example, stat
    /// 80 with bonus 25 gives RoundToInt(80 × 1.25) = 100. The stored result only rises: a previous
    /// 120 stays 120. The best result is re-sent to the server and published to the result subject,
    /// the new-result stream and the history log.
    /// </summary>
    public int CalculateResultAndAddHistoryLog(Competition competition, int gameBonus)
    {
        RegularCustomer regular = _visitDirectorService.RegularCustomers.FirstOrDefault(c => c.Name == competition.RegularCustomerName);

        int regularStat = regular.Stats.GetStat(competition.Equipment.CompetitionStat);

        int newResult = UnityEngine.Mathf.RoundToInt(regularStat * (1 + (gameBonus / 100f)));

        int finalResult = (newResult < competition.Result) ? competition.Result : newResult;
        
        competition.Result = finalResult;

        JoinCompetitionRequest joinCompetitionEvent = new JoinCompetitionRequest();
        joinCompetitionEvent.Execute(competition).Subscribe();

        /// Set results observable to await player interaction
        GetResultSubject(regular.Name).OnNext(finalResult);

        /// Notify other subscribing systems
        _onRegularNewResultSubject.OnNext(new Tuple<string, int>(regular.Name, finalResult));

        _regularHistory.AddHistoryLog(new CompetitionLogResult { CustomerName = competition.RegularCustomerName, Result = finalResult });
        // Analytics and the caller receive this attempt's score, not the kept best.
        _analytics.TrackCompetitionPlayEnd(competition.Equipment.CompetitionStat, newResult);

        return newResult;
    }

    /// <summary>
    /// When the regular has no competition, no starting value is emitted, unlike
    /// OnCanPlayMinigameChanged, which starts with 0.
    /// </summary>
    public IObservable<int> OnPlayAttemptsChanged(string regularName)
    {
        Subject<int> subject = GetPlayAttemptsSubject(regularName);

        Competition competition = GetCompetition(regularName);
        if (competition != null)
        {
            return subject.StartWith(competition.PlayAttempts);
        }

        return subject;
    }

    public IObservable<int> OnPurchasedAttemptsChanged(string regularName)
    {
        Subject<int> subject = GetPurchasedAttemptsSubject(regularName);

        Competition competition = GetCompetition(regularName);
        if (competition != null)
        {
            return subject.StartWith(competition.PurchasedAttempts);
        }

        return subject;
    }

    /// <summary>
    /// Adds one attempt and counts it as purchased, publishes both counts, then calls Execute with
    /// the updated competition without subscribing to its result.
    /// </summary>
    public void PurchasePlayAttempt(string regularName)
    {
        Subject<int> playAttemptsSubject = GetPlayAttemptsSubject(regularName);
        Subject<int> purchasedAttemptsSubject = GetPurchasedAttemptsSubject(regularName);

        Competition competition = GetCompetition(regularName);

        competition.PlayAttempts++;
        competition.PurchasedAttempts++;

        playAttemptsSubject.OnNext(competition.PlayAttempts);
        purchasedAttemptsSubject.OnNext(competition.PurchasedAttempts);

        JoinCompetitionRequest joinCompetitionEvent = new JoinCompetitionRequest();
        joinCompetitionEvent.Execute(competition);
    }

    /// <summary>
    /// Lazily creates one subject per regular name, so publishers and subscribers share one
    /// instance whichever of them asks first.
    /// </summary>
    private Subject<int> GetResultSubject(string regularName)
    {
        if (!_regularCompetitionResultSubjects.ContainsKey(regularName))
        {
            _regularCompetitionResultSubjects.Add(regularName, new Subject<int>());
        }

        return _regularCompetitionResultSubjects[regularName];
    }

    private Subject<Competition> GetCompetitionSubject(string regularName)
    {
        if (!_regularCompetitionSubjects.ContainsKey(regularName))
        {
            _regularCompetitionSubjects.Add(regularName, new Subject<Competition>());
        }

        return _regularCompetitionSubjects[regularName];
    }

    private Subject<int> GetPlayAttemptsSubject(string regularName)
    {
        if (!_regularPlayAttemptsSubjects.ContainsKey(regularName))
        {
            _regularPlayAttemptsSubjects.Add(regularName, new Subject<int>());
        }

        return _regularPlayAttemptsSubjects[regularName];
    }

    private Subject<int> GetPurchasedAttemptsSubject(string regularName)
    {
        if (!_regularPurchasedAttemptsSubjects.ContainsKey(regularName))
        {
            _regularPurchasedAttemptsSubjects.Add(regularName, new Subject<int>());
        }

        return _regularPurchasedAttemptsSubjects[regularName];
    }

    /// <summary>
    /// Replaces the list with new Competition objects, so instances obtained before a reload are
    /// not updated by it. Equipment is matched by name and is null when no setting has that name.
    /// </summary>
    private void LoadCompetitions(List<CompetitionData> competitionData)
    {
        _competitions.Clear();

        var gymEquipment = _settingsService.GetGymEquipment();

        foreach (var compData in competitionData)
        {
            GymEquipment equipment = gymEquipment.FirstOrDefault(e => e.Name == compData.GymEquipmentName);
            var comp = new Competition
            {
                ID = compData.ID,
                Type = compData.Type,
                Equipment = equipment,

                RegularCustomerName = compData.RegularParticipating,
                Result = compData.Result,

                PlayAttempts = compData.PlayAttempts,
                PurchasedAttempts = compData.PurchasedAttempts,

                CompetitionEnd = new ReactiveProperty<double>(compData.EndTime)
            };

            _competitions.Add(comp);
        }
    }

    /// <summary>
    /// Executes the results request and completes with Unit whether or not placements come back.
    /// When they do, it shows them in the results window and awards a medal if the player's own
    /// entry is within the first three places.
    /// </summary>
    private IObservable<Unit> GetResultForCompetition(Competition competition)
    {
        GetCompetitionResultsRequest getEvent = new GetCompetitionResultsRequest();

        return getEvent.Execute(competition)
            .Select(_ => {
                if (getEvent.CompetitionPlacements == null)
                {
                    return Unit.Default;
                }

                var compResults = Singleton<ServiceLocator>.Instance.GetService<CompetitionResultsWindow.ICompetitionResultsWindowController>();
                compResults.ShowResults(getEvent.CompetitionPlacements); 
                
                Medal medalWon = Medal.None;
                for (int i = 0; i < getEvent.CompetitionPlacements.Count; i++)
                {
                    // The placement index is cast straight to Medal, so the own result at index 1
                    // gives the Medal whose underlying value is 1. Indexes above 2 give no medal.
                    if (getEvent.CompetitionPlacements[i].OwnResult && i <= 2)
                    {
                        medalWon = (Medal)i;
                    }
                }

                if (medalWon != Medal.None)
                {
                    // Updates the saved reactive earned count, so CanReserveForDisplay sees the
                    // new medal immediately.
                    MedalsEarned[medalWon]++;
                }

                return Unit.Default;
            });
    }

    /// <summary>
    /// Refetches competitions for the player's current level and rebuilds the list when the
    /// response arrives. The message itself is not read, which lets Tick call this with null.
    /// </summary>
    private void OnUpdateCompetitionsMessageReceived(ScriptMessage message)
    {
        var levelXpService = Singleton<ServiceLocator>.Instance.GetService<ILevelXPService>();
        GetCompetitionsRequest getCompetitionsEvent = _cloudLoadSaveService.GetRequest<GetCompetitionsRequest>();
        getCompetitionsEvent.Execute(levelXpService.Level.Value)
            .Subscribe(__ =>
            {
                LoadCompetitions(getCompetitionsEvent.Data);
            });
    }
}
