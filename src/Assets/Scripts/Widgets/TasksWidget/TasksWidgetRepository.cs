/*
 * Builds the tasks widget's daily task models from the player tasks service, and returns an empty
 * array when dailies are unavailable.
 */
using System.Linq;
using Quests;

namespace TasksWidget
{
    public class TasksWidgetRepository : ITasksWidgetRepository
    {
        public IPlayerTaskModel[] GetDailies()
        {
            var playerTasks = ServiceLocator.Instance.GetService<IPlayerTasksService>();
            if (!playerTasks.AreDailiesAvailable())
            {
                return new PlayerTaskModel[0];
            }
            var dailies = playerTasks.GetDailyTasks();
            // Each daily is wrapped in a PlayerTaskModel, and the resulting PlayerTaskModel[] is
            // returned as IPlayerTaskModel[] through array covariance.
            return dailies.Select((d) =>
            {
                return new PlayerTaskModel(d);
            }).ToArray();
        }
    }
}
