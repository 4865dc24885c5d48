/*
 * Strength minigame contract for start and pointer clicks plus started and can-click queries.
 */
namespace Minigames
{
    public interface IMinigameStrength
    {
        void OnStartButtonClicked();
        void OnPointerClick();
        bool HasGameStarted();
        bool CanPlayerClick();
    }
}
