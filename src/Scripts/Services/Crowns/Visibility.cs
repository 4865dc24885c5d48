using System;
using UnityEngine;

// Field of view by shadow casting, one octant at a time. Octants 3|4 flank +y, 5|0 flank +x, 1|6 flank -y, 2|7 flank -x.
public static class Visibility
{
  /// <summary>
  /// Marks cells of one octant within range that are visible from origin. The origin cell itself is
  /// never marked, because casting starts at row 1.
  /// </summary>
  public static void MarkVisibleInRadius(Vector2Int origin, int range, int octant, Func<Vector2Int, bool> blocksView, Action<Vector2Int> markVisible)
  {
    CastLight(origin, range, octant, 1, 1f, 0f, blocksView, markVisible);
  }

  // row: distance along the octant's axis; col: distance from that axis towards the diagonal
  private static Vector2Int ToOffset(int octant, int row, int col)
  {
    switch (octant)
    {
      case 0: return new Vector2Int(row, -col);
      case 1: return new Vector2Int(col, -row);
      case 2: return new Vector2Int(-row, -col);
      case 3: return new Vector2Int(-col, row);
      case 4: return new Vector2Int(col, row);
      case 5: return new Vector2Int(row, col);
      case 6: return new Vector2Int(-col, -row);
      default: return new Vector2Int(-row, col);
    }
  }

  // lights the cells between the slopes start (towards the diagonal) and end (towards the axis), row by row
  private static void CastLight(Vector2Int origin, int range, int octant, int firstRow, float start, float end,
    Func<Vector2Int, bool> blocksView, Action<Vector2Int> markVisible)
  {
    // Empty slope window, so nothing is left to light.
    if (start < end)
    {
      return;
    }

    float nextStart = start;
    for (int row = firstRow; row <= range; row++)
    {
      bool blocked = false;
      for (int col = row; col >= 0; col--)
      {
        // Slopes of the cell's outer corners. For example, row 2, col 1 gives high 1.5/1.5 = 1 and
        // low 0.5/2.5 = 0.2.
        float highSlope = (col + 0.5f) / (row - 0.5f);
        float lowSlope = (col - 0.5f) / (row + 0.5f);
        if (lowSlope > start)
        {
          continue;
        }

        if (highSlope < end)
        {
          break;
        }

        Vector2Int cell = origin + ToOffset(octant, row, col);
        // Keeps the marked area round. Cells outside the radius still cast shadows.
        if (row * row + col * col <= range * range)
        {
          markVisible(cell);
        }

        bool opaque = blocksView(cell);
        if (blocked)
        {
          if (opaque)
          {
            // A run of blockers keeps narrowing where light resumes.
            nextStart = lowSlope;
            continue;
          }

          blocked = false;
          start = nextStart;
        }
        else if (opaque && row < range)
        {
          blocked = true;
          // The part of the window before this blocker continues in the rows behind it. On the
          // last row there is nothing behind it, so no recursion is needed.
          CastLight(origin, range, octant, row + 1, start, highSlope, blocksView, markVisible);
          nextStart = lowSlope;
        }
      }

      // The row ended inside a blocker, and the recursion has already covered everything still
      // lit.
      if (blocked)
      {
        return;
      }
    }
  }
}
