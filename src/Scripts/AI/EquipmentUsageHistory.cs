/*
 * Keeps, as an IEntity, the names of equipment already used.
 */
using System.Collections.Generic;

namespace AI
{
    public class EquipmentUsageHistory : IEntity
    {
        /// <summary>
        /// Starts empty, and duplicate entries are not prevented.
        /// </summary>
        public List<string> AlreadyUsed = new List<string>();
    }
}
