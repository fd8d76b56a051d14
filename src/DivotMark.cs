using UnityEngine;

// Used to track if there is already a divot mark under the ball
public class DivotMark : MonoBehaviour
{

}
