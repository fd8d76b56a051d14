using UnityEngine;

public class BallShadow : MonoBehaviour
{
    //settings
    [SerializeField]
    Transform myBall = null;

    //our own position trackers
    Vector3 chasePosition = Vector3.zero;
    Vector3 chaseOffset = new Vector3(0.0f, 0.0f, 0.0f);

    //refs
    float maxAltitude = 120.0f;
    float minAltitude = GolfConstants.BALL_FLOOR;
    float maxLagDistance = 50.0f;
    Vector3 currentLagDistance = Vector3.zero;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Altitude is mapped to 0..1 between the floor and 120, so a ball at 120 lags a full 50
        // units back on z and one on the floor sits directly under it; above 120 the value passes
        // 1 and the lag keeps growing.
        float lerpVal = (myBall.transform.position.y - minAltitude) / (maxAltitude - minAltitude);
        chaseOffset.z = -lerpVal * maxLagDistance;
        chasePosition = myBall.position + chaseOffset;
        // Height is pinned to half the ball floor, so the shadow stays flat on the ground whatever
        // the ball's height.
        chasePosition.y = GolfConstants.BALL_FLOOR / 2.0f;
        transform.position = chasePosition;
    }
}
