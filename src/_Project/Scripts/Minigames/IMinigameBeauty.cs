/*
 * Beauty minigame contract for jewel dragging: starting a drag with position, color and start
 * point, moving it, replacing a jewel, hiding the dragged sprite and querying a drag lock.
 */
using UnityEngine;

namespace Minigames
{
    public interface IMinigameBeauty
    {
        void DragJewel(Vector2 position);
        void StartDragJewel(Vector3 pos, JewelColor jewelColor, Vector2 startPos);
        void ReplaceJewel(ReplaceableJewel replaceableJewel);
        void HideDraggableSprite();
        bool IsDraggingLocked();
    }
}
