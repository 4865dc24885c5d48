/*
 * Starts the speed minigame on a click until the game is running, then returns false for any later
 * click.
 */
using UnityEngine;

namespace Minigames
{
    public class SpeedGameStartModule : IClickable
    {
        private readonly IMinigameSpeed _minigameSpeed;

        public SpeedGameStartModule(IMinigameSpeed minigameSpeed)
        {
            _minigameSpeed = minigameSpeed;
        }
        
        public InputModulePriority Priority => InputModulePriority.SpeedGameStartClick;
        
        public GameObject GetGameObject()
        {
            // No scene object belongs to this module, so it returns null.
            return null;
        }
        public bool OnClick(Ray ray)
        {
            if (!_minigameSpeed.HasGameStarted())
            {
                _minigameSpeed.OnStartButtonClicked();

                return true;
            }

            return false;
        }
    }
}
