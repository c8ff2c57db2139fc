/*
 * Path queries by position, amount and camp; FindPath returns a new empty list and GetArrivalTile
 * returns null.
 */
using System.Collections.Generic;
using System.Numerics;

public static class PathFinder
{
    public static List<Tile> FindPath(Vector2 cur, int amount, CampType camp)
    {
        return new List<Tile>();
    }

    public static Tile GetArrivalTile(Vector2 cur, int amount, CampType camp)
    {
        return null;
    }
}
