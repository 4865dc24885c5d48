/*
 * A customer restored from a RegularCustomerState. Init copies stamina and preferred furniture
 * from the state and builds the entity container with the injury and customer settings. State must
 * be assigned before Init runs or any pass-through property is read.
 */
using CustomerBehaviourSystem;
using UniRx;
using UnityEngine;

public class RegularCustomer : Customer
{
    public RegularCustomerState State { get; set; }
    public RegularCommandExecutor RegularCommandExecutor { get; private set; }

    public override string Name => State.Name;
    public RegularStats Stats => State.Stats;
    public RegularMetaData RegularShopData => State.RegularShopData;
    public ReactiveCollection<CustomerCommand> Commands => State.Commands;
    public RegularCustomerInjury Injury => State.Injury;

    public void Init()
    {
        // These are the state's own Stamina objects, not copies, so changes made through the
        // customer show up in State.
        Stamina = State.Stamina;
        MaxStamina = State.MaxStamina;
        PreferedFurniture = State.PreferedFurniture;
        BuildEntityContainer(State.Sex, State.CharacterVisualData, State.Injury,
            Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<CustomerSettings>());
        RegularCommandExecutor = new RegularCommandExecutor(this);
    }

    /// <summary>
    /// This replaces the base Start without calling it, so a regular is never passed to
    /// RunnerService.RunCustomer. Init must have run first, because it creates
    /// RegularCommandExecutor.
    /// </summary>
    protected override void Start()
    {
        RegularCommandExecutor.Start();
    }

    public class RegularCustomerState
    {
        public string Name;
        public CustomerSex Sex;
        public RegularStats Stats;
        public RegularMetaData RegularShopData;
        public ReactiveCollection<CustomerCommand> Commands;
        public Stamina Stamina;
        public Stamina MaxStamina;
        public FurnitureFlavors PreferedFurniture;
        public RegularCustomerInjury Injury;
        public CharacterVisualData CharacterVisualData;
        public Vector3 Position;
    }
}
