/*
 * Queues lists of competition placements and shows them in a results window one list at a time.
 * ShowResults starts the display only when the window is not already open. After that, each
 * close-button press moves to the next queued list, or closes the window once the queue is empty.
 * A flag ignores close presses from the moment a list is shown until the scroll to the player's
 * own entry finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DialogBox;
using UniRx;
using UnityEngine;

namespace CompetitionResultsWindow
{
    public partial class CompetitionResultsWindowController : ICompetitionResultsWindowController, IService
    {
        private bool _isOpened;
        /// <summary>
        /// Set when a list starts showing and cleared only by the ScrollToIndex callback; while it
        /// is set, DoShowResults returns at once.
        /// </summary>
        private bool _shieldClosingWhileAnimating;
        /// <summary>
        /// Lists are shown in arrival order.
        /// </summary>
        private readonly Queue<List<CompetitionPlacement>> _resultsToShow;
        private readonly ICompetitionResultsWindowViewPresenter _viewPresenter;
        /// <summary>
        /// Holds the Open subscription of the list being shown; it is cleared before each new list
        /// or before closing.
        /// </summary>
        private readonly CompositeDisposable _disposable;

        public CompetitionResultsWindowController(ICompetitionResultsWindowViewPresenter viewPresenter)
        {
            _viewPresenter = viewPresenter;

            _resultsToShow = new Queue<List<CompetitionPlacement>>();
            _isOpened = false;

            _viewPresenter.OnCloseButtonClicked()
                .Subscribe(__ =>
                {
                    DoShowResults();
                })
                .AddTo(_viewPresenter);
            
            _disposable = new CompositeDisposable();
        }

        public void ShowResults(List<CompetitionPlacement> placements)
        {
            // When the window is already open, the list waits in the queue until close presses
            // reach it.
            _resultsToShow.Enqueue(placements);
            
            if (!_isOpened)
            {
                DoShowResults();
            }
        }

        private void DoShowResults()
        {
            if (_shieldClosingWhileAnimating)
            {
                return;
            }

            _disposable.Clear();
            // An empty queue closes the window and marks it as not open, so the next ShowResults
            // call starts the display again.
            if (_resultsToShow.Count == 0)
            {
                _isOpened = false;
                _viewPresenter.Close();
                return;
            }

            _isOpened = true;
            _shieldClosingWhileAnimating = true;

            var placements = _resultsToShow.Dequeue();
            // Stays 0 when no placement is the player's own; if several are, the last one wins.
            var ownIndex = 0;
            for (int i = 0; i < placements.Count; i++)
            {
                var placement = placements[i];
                var placementView = _viewPresenter.GetPlacementViewAt(i);
                // Receives the zero-based row index, not a value taken from the placement.
                placementView.SetPlace(i);
                placementView.SetDisplayName(placement.DisplayName);
                placementView.SetRegularName(placement.RegularName);
                placementView.SetResult(placement.Result.ToString());
                placementView.SetOwn(placement.OwnResult);
                if (placement.OwnResult)
                {
                    ownIndex = i;
                }
            }

            _viewPresenter.ResetScroll();
            _viewPresenter.Open()
                .Subscribe(__ =>
                {
                    _viewPresenter.UncurlBanners();
                    // The close shield is lifted only once the scroll to the player's row
                    // completes.
                    _viewPresenter.ScrollToIndex(ownIndex, () => _shieldClosingWhileAnimating = false);
                })
                .AddTo(_disposable);
        }
    }
}
