using UnityEngine;

namespace Tutorial
{
    // Screen math of the focus widget: UI points are relative to the centre of the HUD canvas
    public class FocusDetails
    {
        const float TEXT_OFFSET = 180;

        readonly float _arrowOffset;

        public FocusDetails(float arrowOffset)
        {
            _arrowOffset = arrowOffset;
        }

        public Vector2 ScreenPointToUIPoint(Vector3 screenPoint)
        {
            return new Vector2(screenPoint.x - Screen.width / 2f, screenPoint.y - Screen.height / 2f) / UIPositioner.HeightFactor;
        }

        // x, y: arrow position beside the focus, on the side facing the middle of the screen; z: arrow rotation
        public Vector3 CalculateArrowPosAndDirection(Vector3 screenPos, Vector2 focusHalfSize)
        {
            bool targetOnLeft = screenPos.x < Screen.width / 2f;
            float offset = focusHalfSize.x + _arrowOffset * UIPositioner.WidthFactor;
            Vector2 arrow = ScreenPointToUIPoint(screenPos + new Vector3(targetOnLeft ? offset : -offset, 0));
            return new Vector3(arrow.x, arrow.y, targetOnLeft ? 180 : 0);
        }

        // the text goes to the half of the screen away from the focus
        public Vector3 CalculateTextPosition(Vector3 screenPos)
        {
            return new Vector3(0, screenPos.y < Screen.height / 2f ? TEXT_OFFSET : -TEXT_OFFSET);
        }
    }
}
