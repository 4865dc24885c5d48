/*
 * Service contract that shows a results window for a list of competition placements.
 */
using System.Collections.Generic;

namespace CompetitionResultsWindow
{
    public interface ICompetitionResultsWindowController : IService
    {
        void ShowResults(List<CompetitionPlacement> placements);
    }
}
