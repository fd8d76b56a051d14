using UnityEngine;

/// <summary>
/// Shared helpers for matching image colours to surfaces and for flat distances on the course.
/// </summary>
public static class GolfUtilities
{
    /// <summary>
    /// The surface whose colour is nearest in RGB, so slightly blended pixels still match.
    /// </summary>
    public static GolfConstants.eGolfSurface FindClosestSurfaceMatch(Color c)
    {
        int closestIndex = 0;
        float closestDistance = Mathf.Infinity;
        for (int i = 0; i < GolfConstants.GolfSurfaces.Length; i++)
        {
            float distance = GetColorDistance(c, GolfConstants.GolfSurfaces[i].SurfaceColor);
            if (distance < closestDistance)
            {
                closestDistance = distance;
                closestIndex = i;
            }
        }
        return (GolfConstants.eGolfSurface)closestIndex;
    }

    public static float GetColorDistance(Color a, Color b)
    {
        return Mathf.Sqrt((a.r - b.r) * (a.r - b.r) + (a.g - b.g) * (a.g - b.g) + (a.b - b.b) * (a.b - b.b));
    }

    /// <summary>
    /// Distance on the ground, ignoring height.
    /// </summary>
    public static float GetFlatVectorDistance(Vector3 a, Vector3 b)
    {
        return Mathf.Sqrt((a.x - b.x) * (a.x - b.x) + (a.z - b.z) * (a.z - b.z));
    }

    /// <summary>
    /// The same x and z at the ball floor height.
    /// </summary>
    public static Vector3 GetHardFloorXZPosition(Vector3 position)
    {
        return new Vector3(position.x, GolfConstants.BALL_FLOOR, position.z);
    }
}
