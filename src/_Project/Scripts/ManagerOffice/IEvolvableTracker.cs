/*
 * Tracks evolvables with a stage per string key, lists them, fetches one by type and buys simple
 * ones.
 */
using System.Collections.Generic;

public interface IEvolvableTracker : IService
{
    Dictionary<string, int> Stages { get; }
    IEnumerable<ManagerOfficePurchasable> AllEvolvables { get; }
    IEnumerable<ManagerOfficePurchasable> AllPurchasableEvolvables { get; }
    T GetEvolvable<T>() where T : Evolvable;
    void Purchase<T>() where T : SimpleEvolvable;
}
