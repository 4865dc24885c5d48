/*
 * Service whose upgrade step returns a Unit stream for callers to subscribe to.
 */
using System;
using UniRx;

public interface IVersionUpgradeService : IService
{
    IObservable<Unit> Upgrade();
}
