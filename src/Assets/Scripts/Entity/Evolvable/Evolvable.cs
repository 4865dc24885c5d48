/*
 * Purchasable whose text and purchase data depend on a stage held by a service-located tracker,
 * keyed by the name of the concrete class. The stage indexes Descriptions and Purchasables. Once
 * the stage equals the length of Purchasables, both getters return null.
 */
using System;

public class Evolvable : ManagerOfficePurchasable
{
    public PurchasableEntityData[] Purchasables;
    public string[] Descriptions;

    protected Type _evolvableType;

    public override string GetDisplayName()
    {
        string result = string.Empty;
        
        // The name gets one more "I" than the stage: stage 0 shows "Name I" and stage 2 shows
        // "Name III".
        int stars = EvolvableTracker.Stages[EvolvableType];
        result += "I";
        for (int i=0; i < stars; i++)
            result += "I";
        
        return Name + " " + result;
    }
    
    public override string GetDescription()
    {
        int stage = EvolvableTracker.Stages[EvolvableType];

        if (stage == GetMaxStage())
            return null;

        return Descriptions[stage];
    }

    public override PurchasableEntityData GetPurchasable()
    {
        int stage = EvolvableTracker.Stages[EvolvableType];

        if (stage == GetMaxStage())
            return null;

        return Purchasables[stage];
    }
    
    public int GetMaxStage()
    {
        return Purchasables.Length;
    }


    /// <summary>
    /// The tracker is resolved through the ServiceLocator singleton on every access.
    /// </summary>
    protected IEvolvableTracker EvolvableTracker =>
        Singleton<ServiceLocator>.Instance.GetService<IEvolvableTracker>();
    

    /// <summary>
    /// Each subclass reads its own stage, because the key is the runtime type name; the Type is
    /// cached after the first call.
    /// </summary>
    protected string EvolvableType
    {
        get
        {
            if (_evolvableType == null)
                _evolvableType = GetType();
            return _evolvableType.Name;
        }
    }
}
