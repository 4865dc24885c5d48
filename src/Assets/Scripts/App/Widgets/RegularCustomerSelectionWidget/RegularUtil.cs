/*
 * Subscribes the callback to a usage-time stream; disposing the returned handle stops the updates.
 */
using System;
using UniRx;

namespace RegularCustomerSelectionWidget
{
    public static class RegularUtil
    {
        public static IDisposable SetUseTimer(IObservable<string> useTime, Action<string> onValue)
        {
            return useTime.Subscribe(onValue);
        }
    }
}
