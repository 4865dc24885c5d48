using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DialogBox;
using HUD;
using UniRx;
using UnityEngine;

namespace CompetitionResultsWindow
{
    public partial class CompetitionResultsWindowController : ICompetitionResultsWindowController, IService
    {
        private bool _isOpened;
        private bool _shieldClosingWhileAnimating;
        private readonly Queue<List<CompetitionPlacement>> _resultsToShow;
        private readonly ICompetitionResultsWindowViewPresenter _viewPresenter;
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
            _resultsToShow.Enqueue(placements);
            
            if (!_isOpened)
            {
                DoShowResults();
            }
        }
    }
}
