/*
 * A quest action that highlights, in one colour, every world collision point of the lounge-type
 * floors that the gym service lists.
 */
using UnityEngine;
using System.Linq;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/Action/HighlightFurnitureFloorTiles")]
    public class ActionHighlightFurnitureFloorTiles : QuestAction
    {
        [SerializeField]
        Color HighlightColor;

        public override void Execute(Quest quest)
        {
            IHighlightService highlightService = Singleton<ServiceLocator>.Instance.GetService<IHighlightService>();
            IGymService gymService = Singleton<ServiceLocator>.Instance.GetService<IGymService>();

            // The cast requires every entity in AllFloors to be a Floor; any other entity type
            // throws InvalidCastException.
            var loungeFloors = gymService.AllFloors.Where(entityView => ((Floor)entityView.Entity).FloorType == FloorType.Lounge);
            // Points are placed in world space using each floor view's transform position, then
            // flattened into one array.
            var furnitures = loungeFloors.SelectMany(entityView => entityView.Entity.CollisionMatrix.GetWorldCollisionPoints(entityView.transform.position));
            highlightService.HighlightPositions(furnitures.ToArray(), HighlightColor);
        }
    }
}
