/*
 * A grid cell jewel that keeps its logical colour for match checks and tints its SpriteRenderer
 * with the display colour.
 */
using UnityEngine;

namespace Minigames
{
    public class ReplaceableJewel : MonoBehaviour
    {
        private JewelColor _color;

        public JewelColor GetColor()
        {
            return _color;
        }

        public void SetColor(JewelColor jewelColor, Color color)
        {
            _color = jewelColor;
            GetComponent<SpriteRenderer>().color = color;
        }
    }
}
