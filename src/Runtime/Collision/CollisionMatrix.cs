/*
 * Stores a shape as integer cell offsets on a grid of 0.5 world units and converts between world
 * positions and cells on the x–z plane. Centered shapes use the offsets directly, while
 * non-centered ones shift each offset half a cell toward the origin. ToCollisionPoint and
 * ToWorldPoint invert each other at cell centres.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CollisionMatrix
{
    public bool Centered;
    public Vector2Int[] Matrix;

    public const float COLLISION_TO_WORLD = 0.5f;
    public const float HALF_STEP = 0.25f;
    public const float WORLD_TO_COLLISION = 1 / COLLISION_TO_WORLD;

    public CollisionMatrix() { }
    public CollisionMatrix(Vector2Int[] matrix, bool centered)
    {
        Matrix = matrix;
        Centered = centered;
    }

    public CollisionMatrix Clone()
    {
        var clone = new CollisionMatrix();
        clone.Centered = Centered;
        // The array is copied, so edits to the clone's array do not reach this one.
        clone.Matrix = new Vector2Int[Matrix.Length];
        Array.Copy(Matrix, clone.Matrix, Matrix.Length);
        return clone;
    }

    public CollisionMatrix RotateCollisionMatrix(Quaternion rotation)
    {
        var rotatedMatrix = new Vector2Int[Matrix.Length];
        for (int i = 0; i < Matrix.Length; i++)
        {
            var rotatedPoint = Matrix[i];

            // Each offset is rotated as (x, 0, y) and rounded back to cells; a 90° turn about Y
            // maps (1, 0) to (0, -1).
            var rotatedCoord = rotation * new Vector3(rotatedPoint.x, 0, rotatedPoint.y);
            rotatedPoint.x = Mathf.RoundToInt(rotatedCoord.x);
            rotatedPoint.y = Mathf.RoundToInt(rotatedCoord.z);

            rotatedMatrix[i] = rotatedPoint;
        }
        return new CollisionMatrix(rotatedMatrix, Centered);
    }

    public IEnumerable<Vector3> GetWorldCollisionPoints(Vector3 worldPos)
    {
        // Evaluated lazily, and y of each result is 0 whatever worldPos.y is. Non-centered offsets
        // move 0.25 toward the origin: offset 1 gives worldPos.x + 0.25, offset -1 gives
        // worldPos.x - 0.25, and offset 0 counts as positive.
        return Matrix.Select(point => {
            var newWorldPos = Vector3.zero;
            if (Centered)
            {
                newWorldPos.x = worldPos.x + (point.x * COLLISION_TO_WORLD);
                newWorldPos.z = worldPos.z + (point.y * COLLISION_TO_WORLD);
            }
            else
            {
                if (point.x >= 0)
                    newWorldPos.x = worldPos.x + (point.x * COLLISION_TO_WORLD) - HALF_STEP;
                else
                    newWorldPos.x = worldPos.x + (point.x * COLLISION_TO_WORLD) + HALF_STEP;

                if (point.y >= 0)
                    newWorldPos.z = worldPos.z + (point.y * COLLISION_TO_WORLD) - HALF_STEP;
                else
                    newWorldPos.z = worldPos.z + (point.y * COLLISION_TO_WORLD) + HALF_STEP;
            }
            return newWorldPos;
        });
    }

    public IEnumerable<Vector2Int> GetCollisionPoints(Vector3 worldPos)
    {
        var notCenteredDisplacement = COLLISION_TO_WORLD;
        var collisionPos = ToCollisionSpace(worldPos);
        return Matrix.Select(point => {
            var newCollisionPoint = Vector2Int.zero;
            if (Centered)
            {
                // The cast truncates toward zero, so -1.5 becomes -1.
                newCollisionPoint.x = (int)(point.x + collisionPos.x);
                newCollisionPoint.y = (int)(point.y + collisionPos.y);
            }
            else
            {
                var value = collisionPos.x + point.x;
                if (point.x >= 0)
                    value -= notCenteredDisplacement;
                else
                    value += notCenteredDisplacement;

                // Small negatives snap to -1 where RoundToInt would give 0. Example: worldPos.x
                // 0.3 becomes 0.1, and offset -1 gives 0.1 - 1 + 0.5 = -0.4, which becomes -1.
                if (value < -0.01f && value > -0.99f)
                    value = -1f;

                newCollisionPoint.x = Mathf.RoundToInt(value);

                value = collisionPos.y + point.y;
                if (point.y >= 0)
                    value -= notCenteredDisplacement;
                else
                    value += notCenteredDisplacement;

                if (value < -0.01f && value > -0.99f)
                    value = -1f;

                newCollisionPoint.y = Mathf.RoundToInt(value);
            }
            return newCollisionPoint;
        });
    }

    public static Vector2Int ToCollisionPoint(Vector3 worldPos)
    {
        return new Vector2Int(
            Mathf.RoundToInt(ToCollisionSpace(worldPos.x)),
            Mathf.RoundToInt(ToCollisionSpace(worldPos.z)));
    }

    /// <summary>
    /// Returns a cell's centre: cell 2 spans 1.0 to 1.5, giving 1.25, and ToCollisionPoint of 1.25
    /// gives 2 again.
    /// </summary>
    public static Vector3 ToWorldPoint(Vector2Int collisionPoint)
    {
        return new Vector3(HALF_STEP + collisionPoint.x * COLLISION_TO_WORLD, 0,
            HALF_STEP + collisionPoint.y * COLLISION_TO_WORLD);
    }

    static Vector2 ToCollisionSpace(Vector3 worldPos) => new Vector2(ToCollisionSpace(worldPos.x), ToCollisionSpace(worldPos.z));
    static float ToCollisionSpace(float worldSpace)
    {
        // Positive values drop the quarter-cell offset and clamp at 0, so anything from 0 to 0.25
        // maps to 0 and 1.25 gives 2. Negatives shift half a cell down, so -0.25 gives -1. Values
        // within 1e-6 of zero give -0.5.
        if (worldSpace > 1e-6f)
        {
            worldSpace = Math.Max(0, worldSpace - HALF_STEP);
            return worldSpace * WORLD_TO_COLLISION;
        }
        else if (worldSpace < -1e-6f)
            return (worldSpace * WORLD_TO_COLLISION) - COLLISION_TO_WORLD;
        else
            return -COLLISION_TO_WORLD;
    }
}
