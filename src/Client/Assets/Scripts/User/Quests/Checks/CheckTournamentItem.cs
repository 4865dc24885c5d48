/*
 * Tracks one tournament interaction chosen per asset: regular selected, competition selected, or
 * whether a regular customer can play a minigame; the first two forward controller streams.
 */
using System;
using UniRx;
using UnityEngine;

namespace Quests {
    [CreateAssetMenu(menuName = "Quests/Check/TournamentItem")]
    class CheckTournamentItem : QuestCheck {
        enum TournamentItem {
            RegularSelected,
            CompetitionSelected,
            JoinPlayClicked
        }

        [SerializeField] TournamentItem Item;

        public override IObservable<bool> OnCheckChanged(string id) {
            var tournamentCtrl = ServiceLocator.Instance.GetService<TournamentWindow.ITournamentWindowController>();

            if(Item == TournamentItem.RegularSelected) {
                return tournamentCtrl.IsRegularSelected;
            }

            if(Item == TournamentItem.CompetitionSelected) {
                return tournamentCtrl.IsCompetitionSelected;
            }

            // join play clicked
            var competitions = ServiceLocator.Instance.GetService<ICompetitionsService>();
            var regularCustomers = ServiceLocator.Instance.GetService<IVisitDirectorService>().RegularCustomers;

            // The customer count is checked only once here: with customers present only the first
            // is followed and later additions are ignored, with none the check waits for
            // additions.
            if(regularCustomers.Count > 0) {
                return ObserveCanPlayMinigame(competitions, regularCustomers[0]);
            } else {
                // SelectMany merges the can-play streams of every customer added after
                // construction, so results from several customers interleave in one output.
                return
                    regularCustomers.ObserveAdd()
                    .SelectMany(e => ObserveCanPlayMinigame(competitions, e.Value));
            }
        }

        IObservable<bool> ObserveCanPlayMinigame(
                ICompetitionsService competitionsService, RegularCustomer regularCustomer) {

            return competitionsService.OnCanPlayMinigameChanged(regularCustomer.Name);
        }
    }
}
