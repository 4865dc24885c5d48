/*
 * Quest service with initialize, late initialize and destroy stages, plus clearing the state kept
 * for a quest id.
 */
namespace Quests
{
    public interface IQuestService : IService, IInitializable, ILateInitializable, IDestroyable
    {
        void ClearQuestState(string id);
    }
}
