/*
 * Speed minigame contract for a start click, started and playing queries, and floaty clicks that
 * report two per-line flags.
 */
namespace Minigames
{
    public interface IMinigameSpeed
    {
        void OnStartButtonClicked();
        bool HasGameStarted();
        bool IsGamePlaying();
        void OnFloatyClick(FloatyClickModule floatyClickModule, bool line1Clicked, bool line2Clicked);
    }
}
