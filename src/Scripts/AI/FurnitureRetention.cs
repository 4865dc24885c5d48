namespace AI
{
    /**
     * Entity class for Furniture retention. 
     */
    public class FurnitureRetention : IEntity
    {
        /// <summary>
        /// Rewritten after every furniture use and read by CustomerFlow to decide whether to stay.
        /// </summary>
        public bool Retain;
        /// <summary>
        /// Reset at the start of each visit.
        /// </summary>
        public int ConsecutiveRetains;
    }
}
