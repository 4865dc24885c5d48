/*
 * Tracks how many crowns a decoration holds for the player, showing an indicator object while any
 * are pending. Collect moves them into the player's crown total, shows a flying-text popup and
 * logs an analytics event. The counter is created in Awake, but the services are fetched in Start,
 * so Collect only works after Start has run.
 */
using UnityEngine;
using UniRx;


public class DecorationView : MonoBehaviour, ICollectableView
{
    public ReactiveProperty<int> CrownsToCollect { get; private set;}

    public Decoration Decoration { get { return GetComponent<EntityView>().Entity as Decoration; } }
    
    [Header("References")][SerializeField] private Transform SpawnFylingTextPos;
    [SerializeField] private GameObject CrownsToCollectObject;
    
    private ICrownsService _crownsService;
    private IFlyingTextService _flyingTextService;
    private IAnalyticsService _analyticsService;

    private void Awake()
    {
        CrownsToCollect = new ReactiveProperty<int>();
        // The subscription fires at once with the initial 0, so the indicator starts hidden; AddTo
        // ties it to this component's lifetime.
        CrownsToCollect.Subscribe(OnCrownsChanged).AddTo(this);
    }

    private void Start()
    {
        _crownsService = Singleton<ServiceLocator>.Instance.GetService<ICrownsService>();
        _flyingTextService = Singleton<ServiceLocator>.Instance.GetService<IFlyingTextService>();
        _analyticsService = Singleton<ServiceLocator>.Instance.GetService<IAnalyticsService>();
    }

    public void Collect()
    {
        int crownsToGive = CrownsToCollect.Value;

        // Only exactly zero is skipped, so an empty decoration gives no popup, no crowns and no
        // analytics event.
        if (crownsToGive == 0) { return; }
        
        _flyingTextService.ShowFlyingText(new FlyingTextOptions {WorldPos = SpawnFylingTextPos.transform.position, Type = FlyingTextType.Crowns, Value = crownsToGive });
        _crownsService.Crowns.Value += crownsToGive;
        // Reset after crediting, so a second Collect in a row finds 0 and returns early.
        CrownsToCollect.Value = 0;
        _analyticsService.TrackCrownsSource("decor", "other", crownsToGive);
    }

    void OnCrownsChanged(int crowns)
    {
        CrownsToCollectObject.SetActive(crowns > 0);
    }
}
