// Stand-in for UniRx's UnityEngine.UI observables (UniRx is not available here).
using System;
using System.Reactive.Disposables;
using UnityEngine.Events;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class UnityUIComponentExtensions
    {
        // Each onClick of the button.
        public static IObservable<Unit> OnClickAsObservable(this Button button) => Rx.Create<Unit>(observer =>
        {
            UnityAction call = () => observer.OnNext(Unit.Default);
            button.onClick.AddListener(call);
            return Disposable.Create(() => button.onClick.RemoveListener(call));
        });

        // The slider's current value, then each change.
        public static IObservable<float> OnValueChangedAsObservable(this Slider slider) => Rx.Create<float>(observer =>
        {
            observer.OnNext(slider.value);
            UnityAction<float> call = observer.OnNext;
            slider.onValueChanged.AddListener(call);
            return Disposable.Create(() => slider.onValueChanged.RemoveListener(call));
        });
    }
}
