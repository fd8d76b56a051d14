/*
 * Moves a golf ball with its own force loop. ShootBall sets the launch velocity from club and
 * swing values. While the ball moves, each FixedUpdate adds gravity, drag, altitude-scaled wind
 * and near-ground green break to the velocity, then moves the ball. When the ball reaches
 * BALL_FLOOR, it reads the hole image under the ball to find the surface, and that surface sets
 * bounce, friction, effects and sounds. The surface found at rest or on reset also scales the next
 * shot's power. Other scripts drive the ball through the public methods that stop, sink, reset or
 * deflect it and pass in wind and break data.
 */
using UnityEngine;

public class SimpleBall : MonoBehaviour
{
    bool ballIsMoving;
    public bool BallIsMoving { get { return ballIsMoving; } }

    GolfConstants.eGolfSurface currentGolfSurface;
    public GolfConstants.eGolfSurface CurrentGolfSurface { get { return currentGolfSurface; } }

    float ballVelocityMagnitude = 0.0f;
    Vector3 previousBallPosition = Vector3.zero;
    Vector3 previousShotVector = Vector3.zero;

    Transform ballVisual = null;

    Vector3 ballVelocity = Vector3.zero;
    Vector3 liftForceVector = Vector3.zero;
    Vector3 gravityForceVector = Vector3.zero;
    Vector3 dragForceVector = Vector3.zero;
    Vector3 windForceVector = Vector3.zero;
    Vector3 greenBreakForceVector = Vector3.zero;

    /// <summary>
    /// ShootBall records the start and the stop test records the end. The straight-line distance
    /// between them, height included, becomes PreviousShotDistanceInMeters.
    /// </summary>
    Vector3 shotStartPosition = Vector3.zero;
    Vector3 shotEndPosition = Vector3.zero;
    float previousShotDistanceInMeters = 0.0f;
    public float PreviousShotDistanceInMeters { get { return previousShotDistanceInMeters; } }

    //wind effect
    readonly float maxBallAltitudeForWindCalculations = 80.0f;
    /// <summary>
    /// Below this height the wind has no effect at all, whatever the curve returns.
    /// </summary>
    readonly float minBallAltitudeForWindCalculations = 2.0f;
    /// <summary>
    /// Green break only acts at or below this height, so it steers rolling balls but not balls in
    /// flight.
    /// </summary>
    readonly float maxBallAltitudeForGreenBreakCalculations = 2.0f;
    /// <summary>
    /// The curve is read at altitude divided by 80, so its 0 to 1 time axis covers ground up to 80;
    /// for example, a ball at altitude 40 reads the curve at 0.5.
    /// </summary>
    [SerializeField]
    AnimationCurve WindEffectAltitude;
    Vector3 currentWindDirection = Vector3.zero;
    float currentWindSpeedInMetersPerSecond = 0.0f;
    Vector3 currentGreenBreakDirection = Vector3.zero;
    float currentGreenBreakIntensity = 0.0f;

    //visual effects
    [Header("Visual Effects")]
    [SerializeField]
    GameObject waterSplashEffectPrefab = null;
    [SerializeField]
    GameObject sandPoofEffectPrefab = null;
    [SerializeField]
    GameObject divotMarkPrefab = null;
    /// <summary>
    /// This is cleared on each shot, so a bunker landing makes one poof and one sound however many
    /// times the ball bounces in the sand.
    /// </summary>
    bool haveMadeSandPoofThisShotLanding = false;
    /// <summary>
    /// This limits the pin-strike sound to once per shot; the bounce itself still happens every
    /// time.
    /// </summary>
    bool haveBouncedOffOfPinThisShot = false;

    //sounds
    [Header("Sound Effects")]
    [SerializeField]
    AudioClip sfx_GenericBounce = null;
    [SerializeField]
    AudioClip sfx_GreenBounce = null;
    [SerializeField]
    AudioClip sfx_CartPathBounce = null;
    [SerializeField]
    AudioClip sfx_OutOfBoundsBounce = null;
    [SerializeField]
    AudioClip sfx_BunkerShot = null;
    [SerializeField]
    AudioClip sfx_GenericShot = null;
    [SerializeField]
    AudioClip sfx_BallIntoHole = null;
    [SerializeField]
    AudioClip sfx_BunkerLanding = null;
    [SerializeField]
    AudioClip sfx_PinStrike = null;
    AudioSource mySpeaker = null;


    private void Awake()
    {
        ballVisual = transform.Find("BallVis");
        mySpeaker = gameObject.GetComponent<AudioSource>();
    }

    void Start()
    {
    }

    // 'FixedUpdate is mainly used for physics
    private void FixedUpdate()
    {
        if (ballIsMoving)
        {
            float ballMass = GolfConstants.BALL_MASS_IN_KG;

            //--calculate lift force
            float liftForce = 0.00014674352f * ballVelocity.magnitude;  //area * Cl
            if (float.IsNaN(liftForce)) liftForce = 0.0f;
            liftForceVector = transform.up * liftForce;


            //--calculate gravity force
            float gravityForce = ballMass * 9.81f;
            if (float.IsNaN(gravityForce)) gravityForce = 0.0f;
            gravityForceVector = -Vector3.up * gravityForce;

            //--calculate drag force (which will slow ball to a stop eventually)
            float coefficientOfDrag = 0.047f * ballMass;
            if (float.IsNaN(coefficientOfDrag)) coefficientOfDrag = 0.0f;
            // Drag is proportional to velocity, so each step keeps (1 − 0.047 × mass) of the
            // velocity before the other forces are added.
            dragForceVector = -ballVelocity * coefficientOfDrag;

            //--claculate wind force
            float windForce = currentWindSpeedInMetersPerSecond * ballMass;
            float windMultiplier = WindEffectAltitude.Evaluate(transform.position.y / maxBallAltitudeForWindCalculations);
            if (transform.position.y < minBallAltitudeForWindCalculations)
            {
                windMultiplier = 0.0f;
            }
            // The direction is normalized, so only speed times mass sets the strength of the push;
            // a zero direction normalizes to zero and gives no wind.
            windForceVector = windForce * windMultiplier * currentWindDirection.normalized;

            //--calculate green-break force
            float breakForce = currentGreenBreakIntensity * ballMass;
            if (transform.position.y > maxBallAltitudeForGreenBreakCalculations)
            {
                breakForce = 0.0f;
            }
            // The break direction is not normalized, so its length scales the push together with
            // intensity. These forces are added straight to the velocity once per fixed step
            // without Time.deltaTime, while the move that follows does scale by Time.deltaTime.
            greenBreakForceVector = breakForce * currentGreenBreakDirection;

            //--combine forces into a ball velocity
            ballVelocity = ballVelocity + dragForceVector + gravityForceVector + windForceVector + greenBreakForceVector;

            //--update ball position with current velocity (multiplied by change in time for smooth frame-to-frame)
            transform.position = transform.position + (ballVelocity * Time.deltaTime);
            
            //--check for ball hitting the surface (and bounce appropriately)
            float bounceFactor;
            float staticFrictionFactor;
            // This is the landing test. The surface is only sampled here, so while the ball is in
            // the air currentGolfSurface keeps whatever was last read.
            if (transform.position.y < GolfConstants.BALL_FLOOR)
            {
                getCurrentBallSurface();

                //snap ball to correct y-value for bounce
                Vector3 snappedPosition = transform.position;
                // Snapping back to the floor before the vertical speed is reversed stops the ball
                // sinking further on the next step, and lets the stop test below count it as
                // grounded.
                snappedPosition.y = GolfConstants.BALL_FLOOR;
                transform.position = snappedPosition;

                //make sand poof
                if (currentGolfSurface == GolfConstants.eGolfSurface.BUNKER)
                {
                    if (haveMadeSandPoofThisShotLanding == false)
                    {
                        haveMadeSandPoofThisShotLanding = true;
                        GameObject sandPoofEffect = Instantiate(sandPoofEffectPrefab);
                        sandPoofEffect.transform.position = transform.position;

                        mySpeaker.clip = sfx_BunkerLanding;
                        mySpeaker.Play();
                    }
                }
                else if (currentGolfSurface == GolfConstants.eGolfSurface.CART_PATH)
                {
                    mySpeaker.clip = sfx_CartPathBounce;
                    mySpeaker.Play();
                }
                else if (currentGolfSurface == GolfConstants.eGolfSurface.OUT_OF_BOUNDS)
                {
                    mySpeaker.clip = sfx_OutOfBoundsBounce;
                    mySpeaker.Play();
                }
                else if (currentGolfSurface == GolfConstants.eGolfSurface.GREEN)
                {
                    float greenBounceDecisionVelocity = 10.0f;
                    // On the green the bounce sound only plays for vertical impacts faster than
                    // 10, so a ball that is rolling or settling stays quiet.
                    if (Mathf.Abs(ballVelocity.y) > greenBounceDecisionVelocity)
                    {
                        mySpeaker.clip = sfx_GreenBounce;
                        mySpeaker.Play();
                    }
                }
                else
                {
                    mySpeaker.clip = sfx_GenericBounce;
                    mySpeaker.Play();
                }

                //handle bounce on y-axis velocity
                bounceFactor = GolfConstants.GolfSurfaces[(int)currentGolfSurface].BounceFactor;
                // GolfSurfaces is indexed by the enum's integer value, so its entries must follow
                // eGolfSurface order. For example, a downward −20 with bounce factor 0.3 becomes 6
                // upward.
                ballVelocity.y = -ballVelocity.y * bounceFactor;

                //add some static friction sliding if the ball hits the ground and on the xz direction
                staticFrictionFactor = GolfConstants.GolfSurfaces[(int)currentGolfSurface].StaticFrictionFactor;
                // Every floor contact also scales the horizontal speed, so a rolling ball loses
                // speed on each step it touches the floor.
                ballVelocity.x *= staticFrictionFactor;
                ballVelocity.z *= staticFrictionFactor;
            }

            //check for water impact
            if (currentGolfSurface == GolfConstants.eGolfSurface.WATER)
            {
                // This runs on every moving step after the landing check, so a water surface read
                // on landing hides the ball and stops it at once with one splash; the velocity is
                // left as it was.
                GameObject waterSplashEffect = Instantiate(waterSplashEffectPrefab);
                waterSplashEffect.transform.position = transform.position;

                ballVisual.gameObject.SetActive(false);
                ballIsMoving = false;
            }

            //check for stop-state
            ballVelocityMagnitude = ballVelocity.magnitude;
            // Stopping needs both a speed under 10 and the ball on the floor, so a slow ball at
            // the top of a small arc keeps moving. The shot distance is only recorded here.
            float slowEnoughToStopThreshold = 10.0f;  //in meters per second
            if (ballVelocity.magnitude < slowEnoughToStopThreshold && transform.position.y <= GolfConstants.BALL_FLOOR)
            {
                ballIsMoving = false;

                shotEndPosition = transform.position;
                previousShotDistanceInMeters = Vector3.Distance(shotStartPosition, shotEndPosition);
            }
        }
    }


    /// <summary>
    /// Finds the surface under the ball. It casts a ray from the main camera through the ball's
    /// screen point, reads the hit object's texture at the hit UV, and matches that colour to the
    /// nearest surface. textureCoord only holds real UVs for a MeshCollider, which is why one is
    /// required.
    /// </summary>
    void getCurrentBallSurface()
    {
        //get current ball surface
        Color pixelColor = Color.white;
        RaycastHit hit;
        Vector3 ballCoords = Camera.main.WorldToScreenPoint(transform.position);
        if (Physics.Raycast(Camera.main.ScreenPointToRay(ballCoords), out hit))
        {
            Renderer renderer = hit.transform.GetComponent<Renderer>();
            MeshCollider meshCollider = hit.collider as MeshCollider;

            // If the hit object has no renderer, texture or mesh collider, the previous surface is
            // kept and only a log line is written.
            if (renderer != null && renderer.sharedMaterial != null && renderer.sharedMaterial.mainTexture != null && meshCollider != null)
            {
                Texture2D tex = renderer.material.mainTexture as Texture2D;
                Vector2 pixelUV = hit.textureCoord;
                // UVs in the range 0 to 1 are scaled to pixel coordinates; for example, UV (0.25,
                // 0.5) on a 1024×512 texture reads pixel (256, 256).
                pixelUV.x *= tex.width;
                pixelUV.y *= tex.height;
                pixelColor = tex.GetPixel((int)pixelUV.x, (int)pixelUV.y);
                currentGolfSurface = GolfUtilities.FindClosestSurfaceMatch(pixelColor);
            }
            else
            {
                Debug.Log("hit thing with no mesh renderer called '" + hit.transform.name + "'");
            }
        }
        else
        {
            //if the ballcoords result in out of bounds raycast, we can safely assume it is out of bounds
            currentGolfSurface = GolfConstants.eGolfSurface.OUT_OF_BOUNDS;
        }
    }



    public void ShootBall(float baseClubPower, float clubLoftFactor, float clubMeterDistance, float shotPower, float shotAccuracyError, float shotAccuracyErrorMultiplier, Vector3 targetPosition)
    {
        // The sideways offset grows with the error, its multiplier, ACCURACY_ERROR_WIDTH_FACTOR
        // and the club's distance, so a longer club misses wider for the same error.
        Vector3 resultingOffsetDirection = (transform.right * shotAccuracyError * shotAccuracyErrorMultiplier * (GolfConstants.ACCURACY_ERROR_WIDTH_FACTOR * clubMeterDistance));
        // The aim is taken from a point offset along the ball's right axis to the target, while
        // the ball launches from its real position. At target range, a positive error therefore
        // lands about one offset width to the left.
        Vector3 pureShotDirection = (targetPosition - (transform.position + resultingOffsetDirection)).normalized;
        // The flat aim counts 5 − 1 = 4 unit lengths against an upward loft ×
        // CLUB_LOFT_CONVERSION, before normalizing; for example, a level aim with a loft term of 4
        // launches at 45°.
        Vector3 dirVect = ((pureShotDirection * 5.0f) + (Vector3.up * clubLoftFactor * GolfConstants.CLUB_LOFT_CONVERSION) - pureShotDirection).normalized;
        // Launch speed is baseClubPower × shotPower × the surface multiplier for the spot the ball
        // was last sampled on.
        ballVelocity = dirVect * baseClubPower * (shotPower * GolfConstants.GolfSurfaces[(int)currentGolfSurface].SurfaceShotPowerMultiplier);

        shotStartPosition = transform.position;
        ballIsMoving = true;

        haveMadeSandPoofThisShotLanding = false;
        // A bunker shot leaves a sand poof, shots off the cart path or green leave nothing, and
        // every other surface leaves a divot mark.
        if (currentGolfSurface == GolfConstants.eGolfSurface.BUNKER)
        {
            GameObject sandPoofEffect = Instantiate(sandPoofEffectPrefab);
            sandPoofEffect.transform.position = transform.position;
        }
        else if (currentGolfSurface != GolfConstants.eGolfSurface.CART_PATH && currentGolfSurface != GolfConstants.eGolfSurface.GREEN)
        {
            GameObject divMark = Instantiate(divotMarkPrefab);
            divMark.transform.position = transform.position;
            Vector3 lookAt = ballVelocity;
            lookAt.y = 0.0f;
            // The mark looks at a point one unit ahead along the flattened velocity, so it stays
            // level and faces the horizontal launch direction.
            divMark.transform.LookAt(transform.position + lookAt.normalized);
        }

        if (currentGolfSurface == GolfConstants.eGolfSurface.BUNKER)
        {
            mySpeaker.clip = sfx_BunkerShot;
            mySpeaker.Play();
        }
        else
        {
            mySpeaker.clip = sfx_GenericShot;
            mySpeaker.Play();
        }

        haveBouncedOffOfPinThisShot = false;

        previousBallPosition = transform.position;
        previousShotVector = pureShotDirection;
    }

    public void ResetBall(Vector3 resetPosition)
    {
        ballVisual.gameObject.SetActive(true);
        ballIsMoving = false;
        ballVelocity = Vector3.zero;

        transform.position = resetPosition;

        // The surface is sampled again at the new spot so the next ShootBall uses the right power
        // multiplier, effects and sound.
        getCurrentBallSurface();
    }

    public void SinkBallIntoHole()
    {
        mySpeaker.clip = sfx_BallIntoHole;
        mySpeaker.Play();

        ballVisual.gameObject.SetActive(false);
        ballIsMoving = false;
        ballVelocity = Vector3.zero;
    }

    public void DebugStopBall()
    {
        ballIsMoving = false;
        ballVelocity = Vector3.zero;
    }

    /// <summary>
    /// This stops the ball silently, unlike SinkBallIntoHole. Only ResetBall makes the ball visible
    /// again.
    /// </summary>
    public void SinkBallIntoWaterHazard()
    {
        ballVisual.gameObject.SetActive(false);
        ballIsMoving = false;
        ballVelocity = Vector3.zero;
    }

    public void SetWindData(Vector3 direction, float speedInMetersPerSecond)
    {
        currentWindDirection = direction;
        currentWindSpeedInMetersPerSecond = speedInMetersPerSecond;
    }

    public void SetGreenBreakData(Vector3 direction, float intensity)
    {
        currentGreenBreakDirection = direction;
        currentGreenBreakIntensity = intensity;
    }

    public float GetBallAltitude()
    {
        return transform.position.y;
    }

    public bool SlowEnoughToRollIntoCup()
    {
        // The check uses the full 3D speed, vertical motion included.
        return ballVelocity.magnitude < GolfConstants.PIN_MAX_SINK_VELOCITY;
    }

    public float DebugGetRawVectorMagnitude()
    {
        return ballVelocity.magnitude;
    }

    /// <summary>
    /// Treats the ball and the pin as circles on the x–z plane. If they overlap, the ball is pushed
    /// out along the line between their centres and its horizontal direction is reversed; if they
    /// don't, nothing changes.
    /// </summary>
    public void BounceOffOfPin(Vector3 pinPosition)
    {
        Debug.Log("bounce off pin");
        float pinRadiusInMeters = GolfConstants.PIN_RADIUS_IN_METERS;
        float ballRadiusInMeters = GolfConstants.BALL_RADIUS_IN_METERS;

        Vector2 ballPosition = Vector2.zero;
        ballPosition.x = transform.position.x;
        ballPosition.y = transform.position.z;

        Vector2 pinPos = Vector2.zero;
        pinPos.x = pinPosition.x;
        pinPos.y = pinPosition.z;

        // The branch runs only when the centres are closer together than both radii added together.
        if (((pinPos.x - ballPosition.x) * (pinPos.x - ballPosition.x)) +
            ((pinPos.y - ballPosition.y) * (pinPos.y - ballPosition.y)) < ((ballRadiusInMeters + pinRadiusInMeters) * (ballRadiusInMeters + pinRadiusInMeters)))
        {
            Debug.Log("actual collision occurred");

            // The angle points from the pin to the ball, so the push moves the ball away. For
            // example, centres 0.1 apart with radii summing to 0.15 are pushed 0.05 further apart,
            // until they just touch. If the centres coincide, Atan2 gives 0 and the ball is pushed
            // along +x.
            float angle = Mathf.Atan2(ballPosition.y - pinPos.y, ballPosition.x - pinPos.x);
            float dist = Mathf.Sqrt((pinPos.x - ballPosition.x) * (pinPos.x - ballPosition.x) +
                                           (pinPos.y - ballPosition.y) * (pinPos.y - ballPosition.y));


            // Pushed away from the pin until the two just touch.
            ballPosition.x += Mathf.Cos(angle) * (ballRadiusInMeters + pinRadiusInMeters - dist);
            ballPosition.y += Mathf.Sin(angle) * (ballRadiusInMeters + pinRadiusInMeters - dist);

            //Update the position of the player.
            Vector3 newBallPos = transform.position;
            newBallPos.x = ballPosition.x;
            newBallPos.z = ballPosition.y;
            transform.position = newBallPos;

            //Update the velocity of the player.
            if (Mathf.Abs(ballVelocity.x) < GolfConstants.MIN_VELOCITY_FOR_PIN_BOUNCE)
            {
                Debug.Log("ballVelX was too low (" + ballVelocity.x + ")");
                ballVelocity.x = Mathf.Sign(ballVelocity.x) * GolfConstants.MIN_VELOCITY_FOR_PIN_BOUNCE;
                Debug.Log("ballVelX is now (" + ballVelocity.x + ")");
            }
            if (Mathf.Abs(ballVelocity.z) < GolfConstants.MIN_VELOCITY_FOR_PIN_BOUNCE)
            {
                Debug.Log("ballVelZ was too low (" + ballVelocity.z + ")");
                ballVelocity.z = Mathf.Sign(ballVelocity.z) * GolfConstants.MIN_VELOCITY_FOR_PIN_BOUNCE;
                Debug.Log("ballVelX is now (" + ballVelocity.z + ")");
            }
            // Negating both x and z sends the ball back along its incoming horizontal direction at
            // any contact angle. The whole vector, y included, is then scaled by
            // PIN_VELOCITY_BOUNCE_FACTOR.
            ballVelocity.x = -ballVelocity.x;
            ballVelocity.z = -ballVelocity.z;
            ballVelocity *= GolfConstants.PIN_VELOCITY_BOUNCE_FACTOR;

            if (haveBouncedOffOfPinThisShot == false)
            {
                haveBouncedOffOfPinThisShot = true;
                mySpeaker.PlayOneShot(sfx_PinStrike);
            }
        }
    }


    public void BounceOverCup(Vector3 pinPosition)
    {
        // Adds an upward kick of mass × BALL_SKIP_OVER_CUP_FORCE to the velocity; gravity in
        // FixedUpdate then brings the ball back down.
        ballVelocity += transform.up * GolfConstants.BALL_MASS_IN_KG * GolfConstants.BALL_SKIP_OVER_CUP_FORCE;
    }
}
