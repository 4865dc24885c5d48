/*
 * Holds a changeable satisfaction value together with a ComicsBubble, and turns each kind of
 * dissatisfaction into the matching bubble display call on that bubble.
 */
namespace AI
{
    public class CustomerSatisfaction : IEntity
    {
        private readonly ComicsBubble _comicsBubble;

        public CustomerSatisfaction(ComicsBubble comicsBubble, float satisfaction)
        {
            _comicsBubble = comicsBubble;
            Satisfaction = satisfaction;
        }

        /// <summary>
        /// No range is enforced, so callers may store any float.
        /// </summary>
        public float Satisfaction { get; set; }

        public void UnsatisfiedNoEquipment()
        {
            _comicsBubble.ShowDissatisfactionBubbleNoEquipment();
        }

        public void UnsatisfiedNoFurniture()
        {
            _comicsBubble.ShowDissatisfactionBubbleNoFurniture();
        }
    }
}
