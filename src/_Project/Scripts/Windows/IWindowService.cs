/*
 * Window registry keyed by WindowType. Windows register a reactive open flag that can be read
 * back. A window can then be opened while closing all others, opened or closed on its own, and
 * each opened type is reported through a stream.
 */
using System;
using UniRx;

public enum WindowType
{
    None,
    Shop,
    Tournament,
    Headhunter,
    HeadhunterDialog,
    RegularShop,
    RegularSelect,
    RegularSelectButton,
    EntitySelect,
    EntityPlacer,
    RoomPlacer,
    Minigame,
    Settings,
    GemShop,
    AccountLogin,
    Ascension,
    PlayerTasks,
    /// <summary>
    /// Undefined aliases None, so both are 0 and compare equal.
    /// </summary>
    Undefined = None
}

public interface IWindowService : IService
{
    void Register(WindowType windowType, ReactiveProperty<bool> isOpen);
    ReactiveProperty<bool> GetWindowStatus(WindowType windowType);
    void OpenWindowAndCloseAllOthers(WindowType windowType);
    void OpenSpecificWindow(WindowType windowType);
    void CloseSpecificWindow(WindowType windowType);
    IObservable<WindowType> OnWindowOpened();
}
