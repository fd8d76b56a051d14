using UnityEngine;

/// <summary>
/// Marker component with no behaviour, used to place flyover points.
/// </summary>
public class FlyoverWaypoint : MonoBehaviour
{

}
