/*
 * Entity contract for advancing an entity by a given number of seconds.
 */
using UnityEngine;

namespace AI
{
    public interface IOfflineEntity : IEntity
    {
        void PassTime(float seconds);
    }
}
