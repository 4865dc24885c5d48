/*
 * Handles clicks in the strength minigame. The first click starts the game, and later clicks reach
 * the minigame only while it lets the player click.
 */
using UnityEngine;

namespace Minigames
{
    public class StrengthClickModule : IClickable
    {
        private readonly IMinigameStrength _minigameStrength;

        public StrengthClickModule(IMinigameStrength minigameStrength)
        {
            _minigameStrength = minigameStrength;
        }
        
        public InputModulePriority Priority => InputModulePriority.StrengthClick;
        
        public GameObject GetGameObject()
        {
            return null;
        }
        public bool OnClick(Ray ray)
        {
            if (!_minigameStrength.HasGameStarted())
            {
                _minigameStrength.OnStartButtonClicked();
            }
            else
            {
                if (!_minigameStrength.CanPlayerClick())
                {
                    // Returning false reports the click as unhandled while clicking is blocked.
                    return false;
                }

                _minigameStrength.OnPointerClick();
            }

            return true;
        }
    }
}
