/*
 * Holds four inspector-serialized integers for width, height, and X and Y offset. Each is exposed
 * through a read-write property for IFocuser. The setters write the serialized fields directly
 * with no checks, so zero or negative values are kept as given.
 */
using UnityEngine;

namespace Tutorial
{
    public class Focuser : MonoBehaviour, IFocuser
    {
        /// <summary>
        /// SerializeField lets Unity save and edit these private fields in the inspector.
        /// </summary>
        [SerializeField]
        int Width;
        [SerializeField]
        int Height;
        [SerializeField]
        int Xoffset;
        [SerializeField]
        int Yoffset;

        public int FocusWidth
        {
            get { return Width; }
            set { Width = value; }
        }

        public int FocusHeight
        {
            get { return Height; }
            set { Height = value; }
        }

        public int OffsetX
        {
            get { return Xoffset; }
            set { Xoffset = value; }
        }

        public int OffsetY
        {
            get { return Yoffset; }
            set { Yoffset = value; }
        }
    }
}
