/*
 * Holds an open flag for each window type, registered by each window, and reports every opening on
 * one stream. Open calls force a notification even if the window is already open. Close only
 * notifies a real change.
 */
using System;
using System.Collections.Generic;
using UniRx;

public class WindowService : IWindowService
{
    private readonly Dictionary<WindowType, ReactiveProperty<bool>> _windows = new Dictionary<WindowType, ReactiveProperty<bool>>();
    private readonly Subject<WindowType> _windowOpened = new Subject<WindowType>();

    public void Register(WindowType windowType, ReactiveProperty<bool> isOpen)
    {
        _windows[windowType] = isOpen;
        // ReactiveProperty replays its current value on subscribe, so a window that is already
        // open when registered is reported at once.
        isOpen.Where(open => open).Subscribe(_ => _windowOpened.OnNext(windowType));
    }

    public ReactiveProperty<bool> GetWindowStatus(WindowType windowType)
    {
        ReactiveProperty<bool> isOpen;
        // An unregistered type gets a fresh property that no window watches, so setting it has no
        // effect.
        return _windows.TryGetValue(windowType, out isOpen) ? isOpen : new ReactiveProperty<bool>();
    }

    public void OpenWindowAndCloseAllOthers(WindowType windowType)
    {
        foreach (var window in _windows)
        {
            if (window.Key != windowType)
                window.Value.Value = false;
        }

        OpenSpecificWindow(windowType);
    }

    public void OpenSpecificWindow(WindowType windowType)
    {
        if (_windows.ContainsKey(windowType))
            _windows[windowType].SetValueAndForceNotify(true);
    }

    public void CloseSpecificWindow(WindowType windowType)
    {
        if (_windows.ContainsKey(windowType))
            _windows[windowType].Value = false;
    }

    public IObservable<WindowType> OnWindowOpened()
    {
        return _windowOpened;
    }
}
