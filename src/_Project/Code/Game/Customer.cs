/*
 * Builds a gym customer at runtime. Init sets stamina, a random furniture flavour and
 * satisfaction. BuildEntityContainer then spawns the model for the customer's sex, wires the
 * speed-up button and gathers the customer's parts into one EntityContainer. Start hands the
 * finished customer to the RunnerService. EntityContainer, StateEquipmentUse and Satisfaction stay
 * unset until an Init call has run.
 */
using AI;
using UniRx;
using UnityEngine;
using UnityEngine.AI;

public class Customer : MonoBehaviour, ICustomer, IPhysical, ICustomerStateEntity, ICustomerInitialSettings
{
    public GameObject ComicsBubble;
    public GameObject SpeedUpButtonObject;

    private CustomerSatisfaction _satisfaction;

    public virtual string Name => name;
    public EntityContainer EntityContainer { get; private set; }
    public CustomerEquipmentUse StateEquipmentUse { get; private set; }
    public ReactiveProperty<bool> IsSpeedUpButtonEnabled { get; private set; }
    public PreferredEquipment PreferredEquipment { get; private set; }
    public CustomerSex CustomerSex { get; private set; }
    public CharacterVisualData VisualData { get; private set; }
    public GameObject VisualModel { get; private set; }
    public Stamina Stamina { get; protected set; }
    public Stamina MaxStamina { get; protected set; }
    public FurnitureFlavors PreferedFurniture { get; protected set; }
    public float Satisfaction => _satisfaction.Satisfaction;

    public Vector3 Position
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public Quaternion Rotation
    {
        get { return transform.rotation; }
        set { transform.rotation = value; }
    }

    public Transform Transform => transform;

    public void Init(CustomerSex sex, CharacterVisualData visualData, Stamina maxStamina, string preferredEquipment)
    {
        MaxStamina = maxStamina;
        // Current stamina is a separate Stamina built from the max, so spending it leaves
        // MaxStamina unchanged; both start with the same value and type.
        Stamina = new Stamina(maxStamina);
        // Random.Range with int arguments excludes the upper bound, so this picks 0 to 3, one of
        // the four flavours.
        PreferedFurniture = (FurnitureFlavors)Random.Range(0, 4);
        _satisfaction = new CustomerSatisfaction(ComicsBubble.GetComponent<ComicsBubble>(), 1f);
        BuildEntityContainer(sex, visualData, _satisfaction);
        // Without a preferred equipment name, the PreferredEquipment property stays null and no
        // such entity is added.
        if (preferredEquipment != null)
        {
            PreferredEquipment = new PreferredEquipment(preferredEquipment);
            EntityContainer.AddEntity(PreferredEquipment);
        }
    }

    public void ShowSpeechBubble(bool show)
    {
        ComicsBubble.GetComponent<ComicsBubble>().SetVisibleByCustomer(show);
    }

    protected void BuildEntityContainer(CustomerSex sex, CharacterVisualData visualData, params IEntity[] entities)
    {
        var settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
        var visitDirectorSettings = settingsService.Load<VisitDirectorSettings>();
        CustomerSex = sex;
        VisualData = visualData;
        // The model becomes a child of this customer's transform; the sex picks which prefab from
        // VisitDirectorSettings.
        VisualModel = Instantiate(sex == CustomerSex.Male ? visitDirectorSettings.MaleModel : visitDirectorSettings.FemaleModel, transform);
        VisualModel.GetComponent<CharacterCustomization>().Customize(visualData, sex);
        var animator = VisualModel.GetComponent<Animator>();

        // This must exist before the next line, whose object initializer hands it to
        // CustomerEquipmentUse.
        IsSpeedUpButtonEnabled = new ReactiveProperty<bool>();
        StateEquipmentUse = new CustomerEquipmentUse(settingsService.Load<CustomerSettings>()) { IsSpeedUpButtonEnabled = IsSpeedUpButtonEnabled };
        SpeedUpButtonObject.GetComponent<SpeedUpInputModule>().SetEquipment(StateEquipmentUse);
        // ReactiveProperty sends its current false value on subscribe, so the button starts
        // hidden. AddTo ends the subscription with this component's lifetime.
        IsSpeedUpButtonEnabled.Subscribe(SpeedUpButtonObject.SetActive).AddTo(this);

        // The caller's entities go in first, then the customer itself and its standard parts.
        EntityContainer = new EntityContainer(entities);
        EntityContainer.AddEntity(this);
        EntityContainer.AddEntity(new CustomerAgent(GetComponent<NavMeshAgent>(), animator));
        EntityContainer.AddEntity(new AnimatorEntity(animator));
        EntityContainer.AddEntity(StateEquipmentUse);
        EntityContainer.AddEntity(new EquipmentUsageHistory());
        EntityContainer.AddEntity(new FurnitureRetention());
        EntityContainer.AddEntity(new ComicsBubbleEntity(ComicsBubble.GetComponent<ComicsBubble>()));
        EntityContainer.AddEntity(GetComponent<WorldUIPositioner>());
    }

    protected virtual void Start()
    {
        Singleton<ServiceLocator>.Instance.GetService<RunnerService>().RunCustomer(this);
    }
}
