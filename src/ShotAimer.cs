using UnityEngine;

/// <summary>
/// Marker component with no behaviour; StrokeHandler sets it on the ball and turns it to aim.
/// </summary>
public class ShotAimer : MonoBehaviour
{

}
