/*
 * Opens the minigame window, picks the minigame screen for a competition's stat and swaps input
 * over to it. It later restores input and closes the window when the minigame reports its end.
 * IsOpened is registered with the window service, which uses it as the minigame window's open
 * flag.
 */
using UniRx;
using UnityEngine;

namespace Minigames
{
    public class MinigamesService : IMinigamesService, IInitializable
    {
        private IWindowService _windowService;
        private InputReceiver _inputReceiver;

        public ReactiveProperty<bool> IsOpened { get; set; }

        public void Init()
        {
            _windowService = ServiceLocator.Instance.GetService<IWindowService>();
            _inputReceiver = ServiceLocator.Instance.GetService<InputReceiver>();
            IsOpened = new ReactiveProperty<bool>();
            _windowService.Register(WindowType.Minigame, IsOpened);
        }

        /// <summary>
        /// Opening the window closes the others. Input modules and camera are swapped before
        /// StartMinigame runs. The camera search includes inactive children, and input keeps its
        /// current camera when none is found.
        /// </summary>
        public void StartMinigame(string regularName, Competition competition)
        {
            Minigame minigame = GetMinigame(competition.Equipment.CompetitionStat);
            _windowService.OpenWindowAndCloseAllOthers(WindowType.Minigame);

            _inputReceiver.SwitchModules(minigame.GetInputModules());
            var minigameCamera = minigame.GetComponentInChildren<Camera>(true);
            if (minigameCamera != null)
            {
                _inputReceiver.SwitchInputCamera(minigameCamera);
            }

            minigame.StartMinigame(competition);
        }

        /// <summary>
        /// Input defaults are restored before the window closes.
        /// </summary>
        public void OnMinigameEnd()
        {
            _inputReceiver.RestoreDefaults();
            _windowService.CloseSpecificWindow(WindowType.Minigame);
        }

        /// <summary>
        /// Strength and Speed map to their own minigames; any other stat falls back to the beauty
        /// minigame. The result is null when no matching minigame has registered.
        /// </summary>
        private static Minigame GetMinigame(StatName stat)
        {
            var serviceLocator = ServiceLocator.Instance;
            switch (stat)
            {
                case StatName.Strength:
                    return serviceLocator.GetService<IMinigameStrength>() as Minigame;
                case StatName.Speed:
                    return serviceLocator.GetService<IMinigameSpeed>() as Minigame;
                default:
                    return serviceLocator.GetService<IMinigameBeauty>() as Minigame;
            }
        }
    }
}
