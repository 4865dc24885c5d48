/*
 * View contract for one competition results row: it sets place, display and regular names, result
 * text, and an own flag.
 */
using System;

namespace CompetitionResultsWindow
{
    public interface ICompetitionPlacementViewPresenter : MVC.IBaseViewPresenter
    {
        void SetPlace(int place);
        void SetDisplayName(String displayName);
        void SetRegularName(String regularName);
        void SetResult(String result);

        void SetOwn(Boolean own);
    }
}
