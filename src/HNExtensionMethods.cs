using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Curve and grid helpers for projectiles and grounds.
/// </summary>
public static class HNExtensionMethods
{
    /// <summary>
    /// The point at t (0 to 1) on the arc from start to end that peaks height above them.
    /// </summary>
    public static Vector3 CalculateCubicBezierPoint(float t, Vector3 start, Vector3 end, float height)
    {
        // A cubic with both inner points at 4/3 height reaches height at its middle.
        Vector3 lift = Vector3.up * (height * 4f / 3f);
        Vector3 p1 = Vector3.Lerp(start, end, 1f / 3f) + lift;
        Vector3 p2 = Vector3.Lerp(start, end, 2f / 3f) + lift;
        float u = 1f - t;
        return start * (u * u * u) + p1 * (3f * u * u * t) + p2 * (3f * u * t * t) + end * (t * t * t);
    }

    /// <summary>
    /// The in-bounds neighbours of [row, col]: the four sides, or all eight with the corners.
    /// </summary>
    public static IEnumerable<T> AdjacentElements<T>(T[,] grid, int row, int col, bool allEight)
    {
        return Ring(grid, row, col, 1, allEight);
    }

    /// <summary>
    /// The in-bounds ring two cells away from [row, col].
    /// </summary>
    public static IEnumerable<T> ExtraAdjacentElements<T>(T[,] grid, int row, int col)
    {
        return Ring(grid, row, col, 2, true);
    }

    static IEnumerable<T> Ring<T>(T[,] grid, int row, int col, int distance, bool corners)
    {
        for (int r = Math.Max(0, row - distance); r <= Math.Min(grid.GetLength(0) - 1, row + distance); r++)
        {
            for (int c = Math.Max(0, col - distance); c <= Math.Min(grid.GetLength(1) - 1, col + distance); c++)
            {
                int dr = Math.Abs(r - row), dc = Math.Abs(c - col);
                if (Math.Max(dr, dc) == distance && (corners || dr + dc == distance))
                    yield return grid[r, c];
            }
        }
    }
}
