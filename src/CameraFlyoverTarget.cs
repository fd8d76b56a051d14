/*
 * Empty marker component; its object's transform serves as a movable position holder.
 */
using UnityEngine;

public class CameraFlyoverTarget : MonoBehaviour
{

}
