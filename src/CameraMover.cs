/*
 * Drives the camera's ground position and field of view on each physics step toward whichever
 * transform it currently follows. FollowBall, FollowAimIndicator, FollowGreenShot and DoFlyOver
 * each set both that transform and a state. FixedUpdate then either steps the camera at a fixed
 * speed through the flyover points or lerps it toward the target, by a factor read from an
 * AnimationCurve using how far the camera lags behind. Field of view is eased separately toward a
 * value chosen by the green and fairway switches. Nothing moves until one of the follow calls sets
 * a target.
 */
using UnityEngine;

public class CameraMover : MonoBehaviour
{
    private Vector3 followPosition = Vector3.zero;
    /// <summary>
    /// Divisor that turns the flat lag into the fraction sampled on the follow curve: 25 units of
    /// lag reads the curve at 0.5, and lags beyond 50 read it past 1.
    /// </summary>
    private float maxCamLagDistance = 50f;

    /// <summary>
    /// Once the flat lag to the current flyover point drops below this, the point counts as reached
    /// and the next one is selected.
    /// </summary>
    private float nextFlyoverPointDistanceThreshold = 10f;
    private float greenFOV = 35f;
    private float fairwayFOV = 60f;
    private float finalFlyoverPointLingerDurationInSeconds = 2f;
    /// <summary>
    /// Flyover travel speed, scaled by the step time: with a 0.02 s physics step the camera moves 3
    /// units per step.
    /// </summary>
    private readonly float flyoverMaxUnitsPerSecond = 150f;
    private float targetFOV = 60f;

    /// <summary>
    /// FOV gap in degrees that maps to 1.0 on the zoom curve; easing from 60 to 35 degrees gives a
    /// gap of 25, so the curve is read at 0.25.
    /// </summary>
    private float maxCamZoomLagDistance = 100f;

    /// <summary>
    /// Flyover direction, recomputed only when a new point is selected, so the camera travels in
    /// straight lines between points.
    /// </summary>
    private Vector3 normalizedMotionVector = Vector3.zero;

    private enum eCameraState
    {
        FLYOVER,
        CHASE_BALL,
        CHASE_AIM_TARGET,
        CHASE_BALL_AIM_MID_FOR_GREEN
    }

    [SerializeField]
    private SimpleBall ballTarget;

    [SerializeField]
    private ShotTarget shotAimIndicatorTarget;

    [SerializeField]
    private CameraFlyoverTarget flyoverTarget;

    /// <summary>
    /// Transform currently followed; it stays null until a follow or flyover call, and until then
    /// FixedUpdate does nothing.
    /// </summary>
    private Transform target;
    private Transform myTargetTransform;
    private Vector3[] flyoverPoints;
    /// <summary>
    /// Position in flyoverPoints; a value equal to the array length means every point was reached
    /// and the linger countdown runs.
    /// </summary>
    private int currentFlyoverPointIndex;

    private float finalFlyoverPointLingerCounter;
    private bool flyoverComplete;

    public bool FlyoverComplete => flyoverComplete;

    [SerializeField]
    private AnimationCurve cameraFollowLerpFactor;

    private float currentCamLagDistance;
    private float currentCamLagDistancePercent;
    private float camChaseLerpFactor;

    [SerializeField]
    private AnimationCurve cameraZoomLerpFactor;

    private float previousFOV;

    private float currentCamZoomLagDistance;
    private float currentCamZoomLagPercent;
    private float camZoomLerpFactor;

    private eCameraState currentCameraState;

    private void Awake()
    {
        // FollowGreenShot follows this child, and FixedUpdate repositions it on every step, so
        // both depend on this lookup succeeding.
        myTargetTransform = transform.Find("TargetTransform");
        if (!myTargetTransform)
        {
            Debug.LogError("CameraMover:: Cannot find child 'TargetTransform'!");
        }
    }

    private void Start()
    {
        // The first zoom target is the fairway view.
        targetFOV = fairwayFOV;
        previousFOV = fairwayFOV;
    }

    private void FixedUpdate()
    {
        if (target)
        {
            // CAMERA TRACKING TARGET!
            myTargetTransform.position =
                ballTarget.transform.position + (shotAimIndicatorTarget.transform.position - ballTarget.transform.position) / 2f;
            // Height is dropped from both points because the camera sits at CAMERA_HEIGHT above
            // the ground: a camera over (0,0) and a target at (30,40) lag by 50, which is a
            // fraction of 1.0.
            Vector3 flatTargetPos = target.position;
            flatTargetPos.y = 0f;
            Vector3 flatCamPos = transform.position;
            flatCamPos.y = 0f;
            currentCamLagDistance = Vector3.Distance(flatCamPos, flatTargetPos);
            currentCamLagDistancePercent = currentCamLagDistance / maxCamLagDistance;
            if (currentCameraState == eCameraState.FLYOVER)
            {
                if (!flyoverComplete)
                {
                    // If the index equals the length of the flyover array then
                    //  we have completed all of the points and we need to decrement
                    //  this final point until it expires, then flag flyoverComplete
                    if (currentFlyoverPointIndex == flyoverPoints.Length)
                    {
                        // Counts down from the linger duration set in DoFlyOver; the camera holds
                        // still here.
                        finalFlyoverPointLingerCounter -= Time.deltaTime;
                        if (finalFlyoverPointLingerCounter <= 0f)
                        {
                            flyoverComplete = true;
                        }
                    }
                    else
                    {
                        transform.Translate(normalizedMotionVector * flyoverMaxUnitsPerSecond * Time.deltaTime, Space.World);
                        // The lag was measured before this step's move, so arrival is judged from
                        // the camera's position at the start of the step.
                        if (currentCamLagDistance < nextFlyoverPointDistanceThreshold)
                        {
                            // Stepping past the last point leaves the index equal to the length,
                            // which selects the linger branch on the next step while flyoverTarget
                            // stays on the final point.
                            ++currentFlyoverPointIndex;
                            if (currentFlyoverPointIndex < flyoverPoints.Length)
                            {
                                flyoverTarget.transform.position = flyoverPoints[currentFlyoverPointIndex];
                                // The direction runs from the camera's current position to the new
                                // point, raised to camera height.
                                normalizedMotionVector = getNormalizedCamChaseFlyoverMotionVector(target.transform.position);
                            }
                        }
                    }
                }
            }
            else
            {
                if (currentCameraState == eCameraState.CHASE_BALL)
                {
                    // The curve maps the lag fraction to the share of the remaining gap closed
                    // this step; Vector3.Lerp clamps it to 0..1, where 0 holds still and 1 snaps.
                    camChaseLerpFactor = cameraFollowLerpFactor.Evaluate(currentCamLagDistancePercent);
                    followPosition.x = target.position.x;
                    followPosition.y = GolfConstants.CAMERA_HEIGHT;
                    followPosition.z = target.position.z;
                    transform.position = Vector3.Lerp(transform.position, followPosition, camChaseLerpFactor);
                }
                else if (currentCameraState == eCameraState.CHASE_AIM_TARGET)
                {
                    // Dividing by 3 reads the curve as if the lag were a third as large: 60 units
                    // of lag reads it at 0.4 instead of 1.2.
                    camChaseLerpFactor = cameraFollowLerpFactor.Evaluate(currentCamLagDistancePercent / 3f);
                    followPosition.x = target.position.x;
                    followPosition.y = GolfConstants.CAMERA_HEIGHT;
                    followPosition.z = target.position.z;
                    transform.position = Vector3.Lerp(transform.position, followPosition, camChaseLerpFactor);
                }
                else if (currentCameraState == eCameraState.CHASE_BALL_AIM_MID_FOR_GREEN)
                {
                    camChaseLerpFactor = cameraFollowLerpFactor.Evaluate(currentCamLagDistancePercent / 3f);
                    followPosition.x = target.position.x;
                    followPosition.y = GolfConstants.CAMERA_HEIGHT;
                    followPosition.z = target.position.z;
                    transform.position = Vector3.Lerp(transform.position, followPosition, camChaseLerpFactor);
                }
                else
                {

                    Debug.LogError("CameraMover:: Invalid camera state '" + currentCameraState + "'");
                }
            }
            // Zoom eases in every state, flyover included; going from 60 to 35 degrees reads the
            // zoom curve at 25/100 = 0.25 and moves that share of the gap.
            currentCamZoomLagDistance = Mathf.Abs(Camera.main.fieldOfView - targetFOV);
            currentCamZoomLagPercent = currentCamZoomLagDistance / maxCamZoomLagDistance;
            camZoomLerpFactor = cameraZoomLerpFactor.Evaluate(currentCamZoomLagPercent);
            Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, targetFOV, camZoomLerpFactor);
        }
    }

    public void SwitchToGreenCamera()
    {
        // Acts only on a real change, so repeated calls keep the previousFOV captured at the first
        // switch.
        if (targetFOV != greenFOV)
        {
            targetFOV = greenFOV;
            previousFOV = Camera.main.fieldOfView;
        }
    }

    public void SwitchToFairwayCamera()
    {
        if (targetFOV != fairwayFOV)
        {
            targetFOV = fairwayFOV;
            previousFOV = Camera.main.fieldOfView;
        }
    }

    /// <summary>
    /// Places the camera directly above the ball at camera height with no easing, then switches to
    /// chasing the ball.
    /// </summary>
    public void ForceSnapCameraToBall()
    {
        followPosition.x = ballTarget.transform.position.x;
        followPosition.y = GolfConstants.CAMERA_HEIGHT;
        followPosition.z = ballTarget.transform.position.z;
        transform.position = followPosition;
        FollowBall();
    }

    public void FollowBall()
    {
        target = ballTarget.transform;
        currentCameraState = eCameraState.CHASE_BALL;
    }

    public void FollowAimIndicator()
    {
        target = shotAimIndicatorTarget.transform;
        currentCameraState = eCameraState.CHASE_AIM_TARGET;
    }

    public void FollowGreenShot()
    {
        // Follows the ball-to-aim midpoint child that FixedUpdate keeps updated.
        target = myTargetTransform;
        currentCameraState = eCameraState.CHASE_BALL_AIM_MID_FOR_GREEN;
    }

    public void DoFlyOver(Vector3[] points)
    {
        // Requires a non-null array; an empty one falls back to following the ball and leaves the
        // flyover state untouched.
        if (points.Length == 0)
        {
            FollowBall();
            Debug.LogError("CameraMover.DoFlyOver():: There were no follow points, so just following ball. This should never happen!");
        }
        else
        {
            // The snap must come first, because the motion vector is computed from the camera's
            // current position.
            ForceSnapCameraToBall();
            // The array is stored by reference, so later changes the caller makes to its elements
            // affect the flyover in progress.
            flyoverPoints = points;
            flyoverTarget.transform.position = flyoverPoints[0];
            target = flyoverTarget.transform;
            normalizedMotionVector = getNormalizedCamChaseFlyoverMotionVector(target.transform.position);
            currentFlyoverPointIndex = 0;
            finalFlyoverPointLingerCounter = finalFlyoverPointLingerDurationInSeconds;
            flyoverComplete = false;
            // The state is set last, after every flyover field is ready for the next FixedUpdate.
            currentCameraState = eCameraState.FLYOVER;
        }
    }

    /// <summary>
    /// followPosition doubles as scratch space here; the chase branches rewrite all three of its
    /// components before each use, so the sharing does not leak between them.
    /// </summary>
    private Vector3 getNormalizedCamChaseFlyoverMotionVector(Vector3 targetPos)
    {
        followPosition.x = targetPos.x;
        followPosition.y = GolfConstants.CAMERA_HEIGHT;
        followPosition.z = targetPos.z;
        return (followPosition - transform.position).normalized;
    }
}
