/*
 * Type-keyed store of entities that behaviours query for shared state.
 */
using System.Collections.Generic;


namespace AI
{
    public class EntityContainer
    {
        private List<IEntity> _entities;


        public EntityContainer(params IEntity[] entities)
        {
            _entities = new List<IEntity>(entities.Length);

            for (int i = 0; i < entities.Length; ++i)
            {
                _entities.Add(entities[i]);
            }
        }


        public void AddEntity(IEntity entity)
        {
            _entities.Add(entity);
        }


        /// <summary>
        /// Returns the first entity in insertion order whose type is T, derives from T or
        /// implements it. Returns default (null for reference types) when none matches, and never
        /// returns a later duplicate.
        /// </summary>
        public T GetEntity<T>() where T : IEntity
        {
            for (int i = 0; i < _entities.Count; ++i)
            {
                if (typeof(T).IsAssignableFrom(_entities[i].GetType()))
                {
                    return (T) _entities[i];
                }
            }

            return default(T);
        }


        public void RemoveEntity<T>(T entity) where T : IEntity
        {
            _entities.Remove(entity);
        }
    }
}
