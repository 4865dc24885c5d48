/*
 * Wraps a ComicsBubble as an IEntity; the reference is set once in the constructor.
 */
using UnityEngine;

namespace AI
{
    public class ComicsBubbleEntity : IEntity
    {
        public ComicsBubbleEntity(ComicsBubble comicsBubble)
        {
            ComicsBubble = comicsBubble;
        }
        
        public ComicsBubble ComicsBubble { get; private set; }
    }
}
