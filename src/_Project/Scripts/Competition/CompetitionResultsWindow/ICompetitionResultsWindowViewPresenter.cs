/*
 * View contract for the competition results window: it hands out placement rows by index, opens
 * and closes as observables, scrolls to a row with a DOTween callback, resets scrolling and
 * uncurls banners.
 */
using System;
using DG.Tweening;
using UniRx;

namespace CompetitionResultsWindow
{
    public interface ICompetitionResultsWindowViewPresenter : MVC.IBaseWindowViewPresenter
    {
        ICompetitionPlacementViewPresenter GetPlacementViewAt(int index);

        IObservable<Unit> Open();
        IObservable<Unit> Close();

        void ScrollToIndex(int index, TweenCallback callback);
        void ResetScroll();
        void UncurlBanners();
    }
}
