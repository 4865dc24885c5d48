/*
 * Layer ids for highlights, and the service that highlights positions or collision cells on a
 * layer and hides them.
 */
using UnityEngine;

public static class GameLayer
{
    public const int Default = 1;
    public const int Decoration = 2;
}

public interface IHighlightService : IService
{
    void HighlightPositions(Vector3[] positions, Color color, int layer = 0);
    void HighlightCollisions(Vector3 worldPos, CollisionMatrix collisionMatrix, bool[] collisions, int layer);
    void HideHighlight(int layer = 0);
    void HideNontutorialHighlight();
}
