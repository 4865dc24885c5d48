/*
 * Draws flat coloured quads on the floor to mark positions, or to mark the collision points that
 * collide, and groups the quads by an integer layer so each layer can be cleared on its own. Tiles
 * are created under one shared container object, which is made on first use, and recorded per
 * layer. Hiding a layer destroys its tiles and empties its list but keeps the key. Layer 0 is the
 * tutorial layer, which HideNontutorialHighlight leaves in place.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FloorHighlighter : IHighlightService
{
    private const int TUTORIAL_LAYER = 0;

    private readonly Color _collisionColor = new Color(1f, 0f, 0f, 0.5f);
    private readonly Dictionary<int, List<GameObject>> _layers = new Dictionary<int, List<GameObject>>();
    private Transform _container;

    public void HighlightPositions(Vector3[] positions, Color color, int layer = TUTORIAL_LAYER)
    {
        foreach (Vector3 position in positions)
        {
            AddTile(position, color, layer);
        }
    }

    public void HighlightCollisions(Vector3 worldPos, CollisionMatrix collisionMatrix, bool[] collisions, int layer)
    {
        // collisions is read by the same index as these points, so it must follow the same order
        // and hold at least as many entries.
        Vector3[] points = collisionMatrix.GetWorldCollisionPoints(worldPos).ToArray();
        for (int i = 0; i < points.Length; i++)
        {
            if (collisions[i])
            {
                AddTile(points[i], _collisionColor, layer);
            }
        }
    }

    public void HideHighlight(int layer = TUTORIAL_LAYER)
    {
        if (!_layers.TryGetValue(layer, out List<GameObject> tiles))
        {
            return;
        }

        tiles.ForEach(tile => Object.Destroy(tile));
        tiles.Clear();
    }

    public void HideNontutorialHighlight()
    {
        foreach (int layer in _layers.Keys.Where(l => l != TUTORIAL_LAYER).ToList())
        {
            HideHighlight(layer);
        }
    }

    private void AddTile(Vector3 position, Color color, int layer)
    {
        if (_container == null)
        {
            _container = new GameObject("FloorHighlights").transform;
        }

        GameObject tile = new GameObject("Highlight" + layer);
        tile.transform.SetParent(_container);
        // Every tile sits at a height of 0.01 whatever the y of the position. The 90° turn about X
        // lays the built-in quad flat with its face pointing up.
        tile.transform.position = new Vector3(position.x, 0.01f, position.z);
        tile.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        // The built-in quad is one unit wide, so each side becomes COLLISION_TO_WORLD world units.
        tile.transform.localScale = Vector3.one * CollisionMatrix.COLLISION_TO_WORLD;
        tile.AddComponent<MeshFilter>().sharedMesh = Resources.GetBuiltinResource<Mesh>("Quad.fbx");
        tile.AddComponent<MeshRenderer>().material.color = color;

        if (!_layers.ContainsKey(layer))
        {
            _layers[layer] = new List<GameObject>();
        }
        _layers[layer].Add(tile);
    }
}
