using UnityEngine;

/// <summary>
/// Holds the current hole's flyover points, which CameraMover flies through before aiming starts.
/// </summary>
public class FlyoverHelper : MonoBehaviour
{
    private Vector3[] waypointPositions = new Vector3[0];

    public Vector3[] WaypointPositions => waypointPositions;

    public void LoadWaypoints(GolfDataTypes.GolfVector3[] waypoints)
    {
        waypointPositions = new Vector3[waypoints.Length];
        for (int i = 0; i < waypoints.Length; ++i)
        {
            waypointPositions[i] = waypoints[i].getVector3();
        }
    }
}
