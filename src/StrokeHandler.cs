using UnityEngine;
using Galtefen.Utilities;

public class StrokeHandler : MonoBehaviour
{
	#region Member Variables
	[Header("Golf Components")]
	[SerializeField]
	private Hole hole;
	[SerializeField]
	private SimpleBall ball;
	[SerializeField]
	private Pin pin;
	[SerializeField]
	private Tee tee;

	[Header("Other Bits and Bobs")]
	[SerializeField]
	private WindParticleWrangler myWindParticleWrangler;

	[Header("UI Stuff")]
	[SerializeField]
	private GameUI gameUI;
	[SerializeField]
	private CameraMover cameraMover;

	[Header("Aiming")]
	[SerializeField]
	private ShotAimer shotAimer;
	[SerializeField]
	private ShotTarget shotTarget;
	[SerializeField]
	private LineRenderer shotLine;
	private Vector3[] shotLinePositions;
	private Vector3 shotAimerPos = Vector3.zero;
	private float shotLineWidth = 0.75f;

	[Header("Stroke Meter")]
	[SerializeField]
	private Transform strokeMeterParent;
	private Transform strokeMeterRegular;
	private Transform strokeMeterPutting;
	private Transform strokeIndicator;

	private Transform backSwingClickMarker;
	private Transform wildBackSwingClickMarker;
	private Transform followthroughClickMarker;

	/// <summary>
	/// Home positions are where a swing starts. Power and accuracy are both measured from them, so
	/// moving a home changes every power and accuracy result.
	/// </summary>
	readonly Vector3 strokeIndicatorRegularHomePosition = new Vector3(0.257f, 0f, 0f);
	readonly Vector3 strokeIndicatorPuttingHomePosition = new Vector3(0.487f, 0f, 0f);
	readonly Vector3 minBackSwingPosition = new Vector3(-0.495f, 0f, 0f);
	readonly Vector3 maxFollowThroughStrokePosition = new Vector3(0.495f, 0f, 0f);

	/// <summary>
	/// These two positions match the power formula for the regular meter. (-0.0591 - 0.257) /
	/// (-0.373 - 0.257) is about 0.50, and -0.373 gives exactly 1.0.
	/// </summary>
	readonly Vector3 fiftyPercentPowerPosition = new Vector3(-0.0591f, 0f, 0f);
	readonly Vector3 oneHundredPercentPowerPosition = new Vector3(-0.373f, 0f, 0f);
	/// <summary>
	/// The accuracy band reaches 0.0655 on each side of the regular home (0.257 - 0.0655 = 0.1915,
	/// 0.257 + 0.0655 = 0.3225). A click at either edge gives an error of magnitude 1.
	/// </summary>
	readonly Vector3 minAccuracyBoundsPosition = new Vector3(0.1915f, 0f, 0f);
	readonly Vector3 maxAccuracyBoundsPosition = new Vector3(0.3225f, 0f, 0f);
	readonly float minAccuracyFactor = -1f;
	readonly float maxAccuracyFactor = 1f;

	readonly Vector3 defaultMoveStepPerSecond = new Vector3(0.425f, 0f, 0f);
	readonly Vector3 wildBackSwingMoveStepPerSecond = new Vector3(0.85f, 0f, 0f);
	readonly Vector3 greenMoveStepPerSecond = new Vector3(0.35f, 0f, 0f);

	/// <summary>
	/// For this long after a wild backswing, follow-through clicks are ignored, so the click that
	/// ended the backswing is not read as the second click.
	/// </summary>
	readonly float wildBackswingClickBufferInSeconds = 0.3f;

	readonly float ballEffectHazardWaitTimeInSeconds = 1.5f;
	readonly float ballEffectSinkBallWaitTimeInSeconds = 1.5f;
	readonly float ballEffectRegularWaitTimeInSeconds = 1f;
	readonly float resultWaitTimeInSeconds = 2f;

	enum eStrokeMeterMode
	{
		REGULAR,
		PUTTING
	}
	private eStrokeMeterMode currentStrokeMeterMode;

	/// <summary>
	/// Set by the spacebar or by AdvanceStroke and cleared at the end of every Update. A click
	/// therefore lasts one frame, and a mode that does not read it that frame loses it.
	/// </summary>
	private bool advanceStroke = false;

	// An automatic safeguard against whiffed shots
	private bool wasWildBackswing = false;
	private bool waitOnWildBackstrokeBufferTime = false;
	private float wildBackswingClickBufferCounter = 0f;
	private bool wasWildFollowthrough = false;

	private float shotAccuracyError;
	private float shotPower;
	private bool wasPerfectPower;
	private bool wasChipIn;

	[SerializeField]
	[Tooltip("Provides a non-linear curve to apply accuracy errors. Namely, the more inaccurate the shot, the more exaggerated the resulting error.")]
	private AnimationCurve shotAccuracyMultiplierCurve;

	#region Stroke Flow Stuff
	enum eStrokeMode
	{
		FLYOVER,
		AIM,
		SHOT_READY,
		SHOT_BACKSWING,
		SHOT_FOLLOWTHROUGH,
		BALL_IN_MOTION,
		WAIT_FOR_BALL_EFFECT,
		DISPLAY_STROKE_RESULT,
		WAIT_FOR_BALL_TO_GO_INTO_HOLE,
		DISPLAY_HOLE_RESULT,
		WAIT_FOR_GOLF_GAME_MANAGER
	}
	/// <summary>
	/// Starts idle, so Update does nothing until StartHole sets FLYOVER.
	/// </summary>
	private eStrokeMode currentStrokeMode = eStrokeMode.WAIT_FOR_GOLF_GAME_MANAGER;
	#endregion

	#region Ready Stuff
	private Vector3 automaticTargetPosition = Vector3.zero;
	#endregion

	#region Backswing Stuff
	#endregion

	#region Followthrough Stuff
	#endregion

	#region Ball In Motion Stuff
	private float ballEffectWaitCounter;
	private float resultWaitCounter;
	#endregion

	#region Data and Flow Control

	// A way to look up the current club data
	private int currentClubIndex;

	/// <summary>
	/// False means the next target choice aims the shot aimer at the pin. True keeps the player's
	/// manual heading. It is cleared after each stroke result and when a hole starts.
	/// </summary>
	private bool haveChosenAutomaticTarget;

	#endregion

	#region Aiming Vars

	readonly private Vector3 aimLeftRotationDegreesPerSecond = new Vector3(0f, -20f, 0f);
	readonly private Vector3 aimRightRotationDegreesPerSecond = new Vector3(0f, 20f, 0f);
	private Vector3 currentAimingRotationDegreesPerSecond = Vector3.zero;
	private float fasterAimSpeedIncreaseThresholdInSeconds = 2f;
	private float fastestAimSpeedIncreaseThresholdInSeconds = 3f;
	private float fasterAimingMultiplierPerSecondsHeldDown = 1.25f;
	private float fastestAimingMultiplierPerSecondsHeldDown = 6f;
	readonly private float maxAimRotationMultiplier = 6f;
	private bool currentlyAdjustingAim = false;
	private float consecutiveAimingSeconds = 0f;

	#endregion

	#region Stroke and Score Vars

	private int strokeCount;
	public int StrokeCount { get { return strokeCount; } }

	private float pinDistance;

	/// <summary>
	/// Captured when a stroke starts. The ball returns here after water or out of bounds.
	/// </summary>
	private Vector3 lastKnownGoodBallPosition = Vector3.zero;

	#endregion

	#region Wind and Green Break Stuff
	private float currentWindSpeedInMetersPerSecond;
	private Vector3 currentWindDirection = Vector3.zero;
	private float currentGreenBreakIntensity;
	private Vector3 currentGreenBreakDirection = Vector3.zero;
	#endregion

	#region Fast Forward Stuff
	private bool doingFastForward = false;
	#endregion

	#region Prefabs, UI Elements, and Other Components
	[Header("Visual Effects")]
	[SerializeField]
	private GameObject teeParticlePrefab;
	#endregion

	#region Misc Vars
	#endregion
	#endregion

	#region Unity Framework
	// Awake is called when the script instance is loaded
	void Awake()
	{
		shotLinePositions = new Vector3[2];
		shotLinePositions[0] = Vector3.zero;
		shotLinePositions[1] = Vector3.zero;

		// Find searches by exact child name. Each of these objects must exist under
		// strokeMeterParent, or the later SetActive and position calls fail.
		strokeMeterRegular = strokeMeterParent.transform.Find("StrokeMeterRegular");
		strokeMeterPutting = strokeMeterParent.transform.Find("StrokeMeterPutting");
		strokeIndicator = strokeMeterParent.transform.Find("StrokeMeterIndicator");
		backSwingClickMarker = strokeMeterParent.transform.Find("BackSwingClickMarker");
		wildBackSwingClickMarker = strokeMeterParent.transform.Find("WildBackSwingClickMarker");
		followthroughClickMarker = strokeMeterParent.transform.Find("FollowthroughClickMarker");

		// Runs after the lookups, because it positions strokeIndicator.
		changeStrokeMeterToRegularMode();

		// Set up some fail-safe sounds too
		mySpeaker = gameObject.GetComponent<AudioSource>();
	}

	// Start is called before the first frame update
	void Start()
	{
		hideAiming();
		StartHole();
	}

	/// <summary>
	/// Indicator motion runs here at a fixed rate, while clicks are read in Update. Inside
	/// FixedUpdate, Time.deltaTime returns the fixed step, so the speed is the same at any frame
	/// rate.
	/// </summary>
	private void FixedUpdate()
	{
		// Move the stroke meter
		if (currentStrokeMode == eStrokeMode.SHOT_BACKSWING)
		{
			if (currentStrokeMeterMode == eStrokeMeterMode.PUTTING)
			{
				// At 0.35 units per second, the putting indicator needs about 2.8 s to travel from
				// its home at 0.487 to the whiff limit at -0.495 (0.982 units).
				strokeIndicator.localPosition -= greenMoveStepPerSecond * Time.deltaTime;
			}
			else
			{
				// At 0.425 units per second, the regular indicator needs about 1.77 s to travel
				// from its home at 0.257 to the limit at -0.495 (0.752 units).
				strokeIndicator.localPosition -= defaultMoveStepPerSecond * Time.deltaTime;
			}
		}
		else if (currentStrokeMode == eStrokeMode.SHOT_FOLLOWTHROUGH)
		{
			if (wasWildBackswing)
			{
				// After a wild backswing the indicator returns at double speed (0.85 per second),
				// which leaves less time to click inside the accuracy band.
				strokeIndicator.localPosition += wildBackSwingMoveStepPerSecond * Time.deltaTime;
			}
			else
			{
				strokeIndicator.localPosition += defaultMoveStepPerSecond * Time.deltaTime;
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Advance using the spacebar
		if (Input.GetKeyDown(KeyCode.Space))
		{
			AdvanceStroke();
		}

		// Only do game management if the golf game manager isn't notified
		if (currentStrokeMode != eStrokeMode.WAIT_FOR_GOLF_GAME_MANAGER)
		{
			switch (currentStrokeMode)
			{
				case eStrokeMode.FLYOVER:
					// Default is for clicks to start aim
					if (Input.GetMouseButton(0) || cameraMover.FlyoverComplete)
					{
						startAiming();
					}
					break;

				case eStrokeMode.AIM:
					// Default is to advance on a mouse up
					if (advanceStroke)
					{
						startStroke();
					}

					// A press begins aim changes, which go on while the key is held
					if (Input.GetKeyDown(KeyCode.LeftArrow))
					{
						BeginAdjustingAim(true);
					}
					else if (Input.GetKeyDown(KeyCode.RightArrow))
					{
						BeginAdjustingAim(false);
					}

					// Check for up presses too
					if (Input.GetKeyUp(KeyCode.LeftArrow) || Input.GetKeyUp(KeyCode.RightArrow))
					{
						EndAdjustingAim();
					}

					// Are we holding one?
					if (currentlyAdjustingAim)
					{
						consecutiveAimingSeconds += Time.deltaTime;

						if (consecutiveAimingSeconds > fastestAimSpeedIncreaseThresholdInSeconds)
						{
							// Past 3 s the multiplier is always the cap: seconds times 6 already
							// exceeds 6. At 20 degrees per second, the aimer turns at 120 degrees
							// per second.
							shotAimer.transform.Rotate(currentAimingRotationDegreesPerSecond * Time.deltaTime * Mathf.Min(maxAimRotationMultiplier, consecutiveAimingSeconds * fastestAimingMultiplierPerSecondsHeldDown));
						}
						else if (consecutiveAimingSeconds > fasterAimSpeedIncreaseThresholdInSeconds)
						{
							// Between 2 s and 3 s the multiplier is seconds times 1.25, which is
							// 2.5 to 3.75. That gives 50 to 75 degrees per second.
							shotAimer.transform.Rotate(currentAimingRotationDegreesPerSecond * Time.deltaTime * Mathf.Min(maxAimRotationMultiplier, consecutiveAimingSeconds * fasterAimingMultiplierPerSecondsHeldDown));
						}
						else
						{
							shotAimer.transform.Rotate(currentAimingRotationDegreesPerSecond * Time.deltaTime);
						}
						// The target is recomputed every frame while the aimer turns, so it stays
						// at the club's first-bounce distance along the new heading.
						chooseAutomaticShotTarget();
					}
					break;

				case eStrokeMode.SHOT_READY:
					// Default is to advance on a mouse up
					if (advanceStroke)
					{
						currentStrokeMode = eStrokeMode.SHOT_BACKSWING;
					}
					break;

				case eStrokeMode.SHOT_BACKSWING:

					// If we're putting, the backswing is not required for accurate hits (shows the full meter)
					if (currentStrokeMeterMode == eStrokeMeterMode.PUTTING)
					{
						// Check if we backswung all the way for whiff purposes
						if (strokeIndicator.localPosition.x <= minBackSwingPosition.x)
						{
							currentStrokeMode = eStrokeMode.BALL_IN_MOTION;

							mySpeaker.clip = sfx_WhiffedShot;
							mySpeaker.Play();

							// a whiffed swing has a shit ton of accuracy error
							shotAccuracyError = 0.9f;
							ball.ShootBall(GolfConstants.Clubs[currentClubIndex].ClubPower, GolfConstants.Clubs[currentClubIndex].ClubLoftFactor, GolfConstants.Clubs[currentClubIndex].MeterDistance, shotPower, shotAccuracyError, shotAccuracyMultiplierCurve.Evaluate(Mathf.Abs(shotAccuracyError)), shotTarget.transform.position);
							putBallInMotion();
						}
						else if (advanceStroke)
						{
							// Calculate power delta
							shotPower = (strokeIndicator.localPosition.x - strokeIndicatorPuttingHomePosition.x) / (oneHundredPercentPowerPosition.x - strokeIndicatorPuttingHomePosition.x);

							// Power within the tolerance of 1.0 snaps to exactly 1.0. This also
							// sets the flag that reduces accuracy error later.
							if (Mathf.Abs(shotPower - 1f) < GameOptions.Instance.CurrentPerfectPowerTolerance)
							{
								Debug.Log("Putting perfect power bonus (was " + shotPower + ", now 1.0f)");
								wasPerfectPower = true;
								shotPower = 1f;
							}

							// Set up the backswing click aren't
							backSwingClickMarker.gameObject.SetActive(true);
							backSwingClickMarker.position = strokeIndicator.position;

							shotAccuracyError = 0f;
							ball.ShootBall(GolfConstants.Clubs[currentClubIndex].ClubPower, GolfConstants.Clubs[currentClubIndex].ClubLoftFactor, GolfConstants.Clubs[currentClubIndex].MeterDistance, shotPower, shotAccuracyError, shotAccuracyMultiplierCurve.Evaluate(Mathf.Abs(shotAccuracyError)), shotTarget.transform.position);
							putBallInMotion();
						}
					}
					else
					{
						// Check to see if we did a whiff back swing
						if (strokeIndicator.localPosition.x <= minBackSwingPosition.x)
						{
							// wrap back around to the other side to check the position below
							wasWildBackswing = true;
							waitOnWildBackstrokeBufferTime = true;
							wildBackswingClickBufferCounter = wildBackswingClickBufferInSeconds;

							// Set up the wild backswing click
							wildBackSwingClickMarker.gameObject.SetActive(true);
							wildBackSwingClickMarker.position = strokeIndicator.position;

							// The power is taken at the limit position, so every wild backswing
							// gets the same power. No perfect-power snap happens here.
							shotPower = (strokeIndicator.localPosition.x - strokeIndicatorRegularHomePosition.x) / (oneHundredPercentPowerPosition.x - strokeIndicatorRegularHomePosition.x);

							mySpeaker.clip = sfx_WildBackswing;
							mySpeaker.Play();

							currentStrokeMode = eStrokeMode.SHOT_FOLLOWTHROUGH;
						}
						else if (advanceStroke)
						{
							// If you stop at the first click, you did a standard backswing
							shotPower = (strokeIndicator.localPosition.x - strokeIndicatorRegularHomePosition.x) / (oneHundredPercentPowerPosition.x - strokeIndicatorRegularHomePosition.x);

							if (Mathf.Abs(shotPower - 1f) < GameOptions.Instance.CurrentPerfectPowerTolerance)
							{
								Debug.Log("perfect power bonus (was " + shotPower + ", now 1.0f)");
								wasPerfectPower = true;
								shotPower = 1f;
							}

							// Set up the backswing click aren't
							backSwingClickMarker.gameObject.SetActive(true);
							backSwingClickMarker.position = strokeIndicator.position;

							currentStrokeMode = eStrokeMode.SHOT_FOLLOWTHROUGH;
						}
					}
					break;

				case eStrokeMode.SHOT_FOLLOWTHROUGH:
					// Check to see if we did a wild follow through
					if (strokeIndicator.localPosition.x >= maxFollowThroughStrokePosition.x)
					{
						currentStrokeMode = eStrokeMode.BALL_IN_MOTION;
						wasWildFollowthrough = true;

						mySpeaker.clip = sfx_WhiffedShot;
						mySpeaker.Play();

						// a whiffed swing has a shit ton of accuracy error
						shotAccuracyError = 0.9f;
						ball.ShootBall(GolfConstants.Clubs[currentClubIndex].ClubPower, GolfConstants.Clubs[currentClubIndex].ClubLoftFactor, GolfConstants.Clubs[currentClubIndex].MeterDistance, shotPower, shotAccuracyError, shotAccuracyMultiplierCurve.Evaluate(Mathf.Abs(shotAccuracyError)), shotTarget.transform.position);
						putBallInMotion();
					}
					else if (waitOnWildBackstrokeBufferTime)
					{
						wildBackswingClickBufferCounter -= Time.deltaTime;
						if (wildBackswingClickBufferCounter <= 0f)
						{
							waitOnWildBackstrokeBufferTime = false;
						}
					}
					else if (advanceStroke)
					{
						// Tease out the accuracy of the follow through to the left, and to the right
						float rawAccuracy = strokeIndicator.localPosition.x - strokeIndicatorRegularHomePosition.x;

						if (rawAccuracy < 0f)
						{
							// The divisor is negative (-0.0655), so a negative raw value gives a
							// positive error, which is capped at 1.
							shotAccuracyError = Mathf.Min(maxAccuracyFactor, rawAccuracy / (minAccuracyBoundsPosition.x - strokeIndicatorRegularHomePosition.x));
						}
						else if (rawAccuracy > 0f)
						{
							// The divisor is negative, so a positive raw value gives a negative
							// error, which is floored at -1.
							shotAccuracyError = Mathf.Max(minAccuracyFactor, rawAccuracy / (strokeIndicatorRegularHomePosition.x - maxAccuracyBoundsPosition.x));
						}
						else
						{
							shotAccuracyError = 0f;
						}

						// Provide a little accuracy room to let people be idiots
						if (Mathf.Abs(shotAccuracyError) < GameOptions.Instance.CurrentPerfectAccuracyTolerance)
						{
							shotAccuracyError = 0f;
						}

						// Accuracy bonus for perfect power
						if (wasPerfectPower)
						{
							shotAccuracyError *= GolfConstants.ACCURACY_BONUS_FACTOR_FOR_PERFECT_POWER;
						}

						followthroughClickMarker.gameObject.SetActive(true);
						followthroughClickMarker.position = strokeIndicator.position;

						// Add a tee if this is the first shot of the hole
						if (strokeCount == 0)
						{
							GameObject teeOffParticle = Instantiate(teeParticlePrefab);
							teeOffParticle.transform.position = ball.transform.position;
							teeOffParticle.GetComponent<TeeOffTee>().FlingTee(ball.transform.position - ball.transform.forward + Random.Range(-20f, 20f) * ball.transform.right);
						}

						// SHOOT!
						ball.ShootBall(GolfConstants.Clubs[currentClubIndex].ClubPower, GolfConstants.Clubs[currentClubIndex].ClubLoftFactor, GolfConstants.Clubs[currentClubIndex].MeterDistance, shotPower, shotAccuracyError, shotAccuracyMultiplierCurve.Evaluate(Mathf.Abs(shotAccuracyError)), shotTarget.transform.position);

						// Put the ball in motion
						putBallInMotion();
					}
					break;

				case eStrokeMode.BALL_IN_MOTION:
					// Uses flat XZ distance, so the cup test ignores how high the ball is.
					// Altitude is checked separately below.
					pinDistance = GolfUtilities.GetFlatVectorDistance(ball.transform.position, pin.transform.position);

					// Wait for the ball to stop moving
					if (ball.BallIsMoving)
					{
						// Check to see if we can roll into the cup
						if (pinDistance < GolfConstants.CUP_RADIUS_IN_METERS)
						{
							// Are we in the air enough to not care about rolling over the cup?
							float ballAltitude = ball.GetBallAltitude();
							if (ballAltitude < GolfConstants.PIN_FLAG_HEIGHT)
							{
								// Within rolling column height?
								if (ballAltitude < GolfConstants.PIN_MAX_ROLL_INTO_HOLE_HEIGHT)
								{
									// A ball moving too fast skips across the cup instead of
									// sinking. It bounces off the pin if the flag is in, and over
									// the cup otherwise.
									if (ball.SlowEnoughToRollIntoCup())
									{
										// Sinking with the flag still in the hole counts as a
										// chip-in for the result dialog.
										if (pin.FlagInHole)
										{
											// chip in!
											wasChipIn = true;
										}

										// Return to normal game speed
										resumeNormalGameSpeed();

										// Leave the flag in the hole fella
										ballEffectWaitCounter = ballEffectSinkBallWaitTimeInSeconds;
										currentStrokeMode = eStrokeMode.WAIT_FOR_BALL_TO_GO_INTO_HOLE;
										ball.SinkBallIntoHole();
										changeStrokeMeterToRegularMode();
									}
									else
									{
										if (pin.FlagInHole)
										{
											ball.BounceOffOfPin(pin.transform.position);
										}
										else
										{
											ball.BounceOverCup(pin.transform.position);
										}

									}
								}
								// Check to see if we actually hit the pin, and bounce off of it if so
								else
								{
									if (pin.FlagInHole)
									{
										ball.BounceOffOfPin(pin.transform.position);
									}
								}
							}
						}
					}
					// Ball stopped moving, show lie
					else
					{
						// Return to normal game speed
						resumeNormalGameSpeed();

						// The flag comes out only when the ball rests on the green. Off the green
						// it goes back in, which decides whether a later shot can hit the pin.
						if (ball.CurrentGolfSurface == GolfConstants.eGolfSurface.GREEN)
						{
							pin.RemoveFlagFromHole();
							cameraMover.SwitchToGreenCamera();
							forceSelectBestClub(ball.CurrentGolfSurface);
						}
						else
						{
							pin.PlaceFlagInHole();
							cameraMover.SwitchToFairwayCamera();
							forceSelectBestClub(ball.CurrentGolfSurface);
						}
						// Resets the indicator using the meter mode just chosen by
						// forceSelectBestClub.
						resetStrokeMeter();

						// Otherwise wait on showing the result
						if (ball.CurrentGolfSurface == GolfConstants.eGolfSurface.WATER)
						{
							ballEffectWaitCounter = ballEffectHazardWaitTimeInSeconds;
							currentStrokeMode = eStrokeMode.WAIT_FOR_BALL_EFFECT;
						}
						else if (ball.CurrentGolfSurface == GolfConstants.eGolfSurface.BUNKER)
						{
							ballEffectWaitCounter = ballEffectHazardWaitTimeInSeconds;
							currentStrokeMode = eStrokeMode.WAIT_FOR_BALL_EFFECT;
						}
						else
						{
							ballEffectWaitCounter = ballEffectRegularWaitTimeInSeconds;
							currentStrokeMode = eStrokeMode.WAIT_FOR_BALL_EFFECT;
						}
					}

					break;

				case eStrokeMode.WAIT_FOR_BALL_EFFECT:

					ballEffectWaitCounter -= Time.deltaTime;

					// GetMouseButton is true while the button is held, so holding it skips both
					// this wait and the result dialog.
					if (Input.GetMouseButton(0) || ballEffectWaitCounter <= 0f)
					{
						resultWaitCounter = resultWaitTimeInSeconds;

						currentStrokeMode = eStrokeMode.DISPLAY_STROKE_RESULT;

						gameUI.HideFastForwardButton();

						gameUI.ShowShotResultDialog(ball.CurrentGolfSurface, ball.PreviousShotDistanceInMeters);
					}

					break;

				case eStrokeMode.DISPLAY_STROKE_RESULT:

					resultWaitCounter -= Time.deltaTime;
					if (Input.GetMouseButton(0) || resultWaitCounter <= 0f)
					{
						haveChosenAutomaticTarget = false;
						// Clearing the flag first makes the next aim point toward the pin again.
						finishStrokeBookkeeping();
					}
					break;

				case eStrokeMode.WAIT_FOR_BALL_TO_GO_INTO_HOLE:

					ballEffectWaitCounter -= Time.deltaTime;

					if (Input.GetMouseButton(0) || ballEffectWaitCounter <= 0f)
					{
						showHoleResult();
					}

					break;

				case eStrokeMode.DISPLAY_HOLE_RESULT:

					resultWaitCounter -= Time.deltaTime;
					if (Input.GetMouseButton(0) || resultWaitCounter <= 0f)
					{
						handleHoleComplete();
					}
					break;

				default:
					
					break;
			}
		}

		// ESC toggles pause menu
		if (Input.GetKeyDown(KeyCode.Escape) && currentStrokeMode != eStrokeMode.WAIT_FOR_GOLF_GAME_MANAGER)
		{
			if (!GolfGameManager.Instance.GamePaused)
			{
				gameUI.PauseGame();
			}
			else
			{
				gameUI.ResumeGame();
			}
		}

		advanceStroke = false;
	}
	#endregion

	#region Golf Game Methods
	// A plain method to place the ball at the tee
	private void placeBallAtTee()
	{
		Vector3 newBallPosition = tee.transform.position;
		newBallPosition.y = GolfConstants.BALL_FLOOR;
		ball.ResetBall(newBallPosition);

		strokeCount = 0;
	}

	// A method to start the flyover
	private void startFlyover()
	{
		currentStrokeMode = eStrokeMode.FLYOVER;
		cameraMover.DoFlyOver(hole.GetFlyoverPoints());
	}

	private void startAiming()
	{
		// Align the shot aimer with the ball and set up the target
		shotAimer.transform.position = GolfUtilities.GetHardFloorXZPosition(ball.transform.position);
		chooseAutomaticShotTarget();

		// Start ze camera following
		if (currentStrokeMeterMode == eStrokeMeterMode.PUTTING)
		{
			cameraMover.FollowGreenShot();
		}
		else
		{
			cameraMover.FollowAimIndicator();
		}
		

		// Display the line and the target
		showAiming();

		currentStrokeMode = eStrokeMode.AIM;
	}

	private void chooseAutomaticShotTarget()
	{
		// Put down the target directly in front of where the ball would go
		// Only do this once (the first time), using the pin as a look vector
		if (!haveChosenAutomaticTarget)
		{
			// Make sure the aimer is where it needs to be
			shotAimer.transform.position = GolfUtilities.GetHardFloorXZPosition(ball.transform.position);

			Vector3 pinXZPosition = GolfUtilities.GetHardFloorXZPosition(pin.transform.position);
			shotAimer.transform.LookAt(pinXZPosition);

			// The target sits at the club's first-bounce distance along the aimer's forward
			// vector, measured from the ball's floor position.
			automaticTargetPosition = shotAimer.transform.position + shotAimer.transform.forward * GolfConstants.Clubs[currentClubIndex].FirstBounceMeterDistance;

			haveChosenAutomaticTarget = true;
		}
		// If we've already chosen the target (because the player either already did manual targeting or changed clubs),
		// just move forward using the shot aimer's forward vector
		else
		{
			automaticTargetPosition = shotAimer.transform.position + shotAimer.transform.forward * GolfConstants.Clubs[currentClubIndex].FirstBounceMeterDistance;
		}

		moveTarget(automaticTargetPosition);		
	}

	private void moveTarget(Vector3 updatedPosition)
	{
		// Height is fixed, so the target never follows the terrain.
		updatedPosition.y = GolfConstants.SHOT_TARGET_OFFSET;
		shotTarget.transform.position = updatedPosition;

		refreshShotLinePoints();

		shotLine.startWidth = shotLineWidth;
		shotLine.endWidth = shotLineWidth;
	}

	private void showAiming()
	{
		refreshShotLinePoints();
		shotLine.gameObject.SetActive(true);
		shotTarget.gameObject.SetActive(true);
		shotTarget.StartRotating();
	}

	private void hideAiming()
	{
		shotLine.gameObject.SetActive(false);
		shotTarget.gameObject.SetActive(false);
		shotTarget.StopRotating();
	}

	private void refreshShotLinePoints()
	{
		// Both line ends use the same fixed height, so the line stays flat.
		shotLinePositions[0] = ball.transform.position;
		shotLinePositions[0].y = GolfConstants.SHOT_LINE_OFFSET;

		shotLinePositions[1] = shotTarget.transform.position;
		shotLinePositions[1].y = GolfConstants.SHOT_LINE_OFFSET;

		shotLine.SetPositions(shotLinePositions);
	}

	private void startStroke()
	{
		// Reset our stroke data
		wasWildBackswing = false;
		waitOnWildBackstrokeBufferTime = false;
		wildBackswingClickBufferCounter = 0f;
		wasWildFollowthrough = false;
		shotAccuracyError = 0f;
		shotPower = 0f;
		wasPerfectPower = false;
		wasChipIn = false;

		shotTarget.StopRotating();

		cameraMover.FollowBall();

		// Recorded before the shot, so a penalty returns the ball to where this stroke was hit.
		lastKnownGoodBallPosition = ball.transform.position;

		currentStrokeMode = eStrokeMode.SHOT_READY;
	}

	private void incrementStrokeCount()
	{
		strokeCount += 1;
	}

	private void placeBall(Vector3 mousePosition)
	{
		Debug.Log("placeBall(" + mousePosition + ")");

		RaycastHit hit;
		if (Physics.Raycast(Camera.main.ScreenPointToRay(mousePosition), out hit))
		{
			// Otherwise, set up the ball
			Vector3 newPosition = ball.transform.position;
			newPosition.x = hit.point.x;
			newPosition.y = GolfConstants.BALL_FLOOR;
			newPosition.z = hit.point.z;

			// Set it up
			ball.ResetBall(newPosition);

			// Changing positions probably means we're ready to shoot
			forceSelectBestClub(ball.CurrentGolfSurface);

			// Switch cameras so you don't have to fight the golf gods
			cameraMover.FollowBall();
		}
	}

	private void handleHoleComplete()
	{
		currentStrokeMode = eStrokeMode.WAIT_FOR_GOLF_GAME_MANAGER;

		gameUI.HideHoleResultDialog();

		// Orient all cameras back to the ball and reset our data
		cameraMover.SwitchToFairwayCamera();
		cameraMover.FollowBall();

		// The manager receives the final count before the local values are zeroed.
		GolfGameManager.Instance.EndCurrentHole(strokeCount);

		// This will force the score and pin distance updates, overriding the following value-set
		strokeCount = 0;
		pinDistance = 0f;
		gameUI.RefreshPinDistanceStrokeCountAndBallLie(pinDistance, strokeCount, ball.CurrentGolfSurface);
	}

	private void showHoleResult()
	{
		resultWaitCounter = resultWaitTimeInSeconds;

		currentStrokeMode = eStrokeMode.DISPLAY_HOLE_RESULT;

		// Whatever the stroke count is, is the score for that hole
		gameUI.HideFastForwardButton();

		// The stroke count passed here is the score for the hole.
		gameUI.ShowHoleResultDialog(GolfGameManager.Instance.GetHoleResultType(strokeCount), wasChipIn);
	}
	#endregion

	#region Club and Stroke Controls
	private void forceSelectPutter()
	{
		// Takes the first club of this type. If none exists, the index stays unchanged, but the
		// meter and target are still refreshed.
		for (int i = 0; i < GolfConstants.Clubs.Length; i++)
		{
			if (GolfConstants.Clubs[i].ClubType == Club.eClubType.PUTTER)
			{
				currentClubIndex = i;
				break;
			}
		}
		refreshClubData();
		gameUI.ForceRefreshClubName();
	}

	private void forceSelectSandWedge()
	{
		for (int i = 0; i < GolfConstants.Clubs.Length; i++)
		{
			if (GolfConstants.Clubs[i].ClubType == Club.eClubType.SAND_WEDGE)
			{
				currentClubIndex = i;
				break;
			}
		}
		refreshClubData();
		gameUI.ForceRefreshClubName();
	}

	private void forceSelectDriver()
	{
		for (int i = 0; i < GolfConstants.Clubs.Length; i++)
		{
			if (GolfConstants.Clubs[i].ClubType == Club.eClubType.DRIVER)
			{
				currentClubIndex = i;
				break;
			}
		}
		refreshClubData();
		gameUI.ForceRefreshClubName();
	}

	// A method to take the current stroke mode in to account and either force select a putter or driver, depending
	private void forceSelectBestClub(GolfConstants.eGolfSurface surface)
	{
		if (GameOptions.Instance.AutomaticClubSelectionMode == GolfConstants.eAutomaticClubSelectionMode.AUTO_SELECT_ALL_CLUBS)
		{
			if (surface == GolfConstants.eGolfSurface.GREEN)
			{
				forceSelectPutter();
			}
			else if (surface == GolfConstants.eGolfSurface.BUNKER)
			{
				forceSelectSandWedge();
			}
			else
			{
				// See which is closer
				float pinDistance = Vector3.Distance(ball.transform.position, pin.transform.position);

				float mostCloselyMatchingDifference = Mathf.Infinity;
				for (int i = 0; i < GolfConstants.Clubs.Length; i++)
				{
					float difference = Mathf.Abs(GolfConstants.Clubs[i].MeterDistance - pinDistance);
					if (difference < mostCloselyMatchingDifference)
					{
						// Never select the putter off the green
						if (GolfConstants.Clubs[i].ClubType == Club.eClubType.PUTTER)
						{
							continue;
						}

						mostCloselyMatchingDifference = difference;
						currentClubIndex = i;
					}
				}

				refreshClubData();
				gameUI.ForceRefreshClubName();
			}
		}
		else if (GameOptions.Instance.AutomaticClubSelectionMode == GolfConstants.eAutomaticClubSelectionMode.DRIVER_PUTTER_ONLY && surface == GolfConstants.eGolfSurface.GREEN)
		{
			forceSelectPutter();
		}
		else if (GameOptions.Instance.AutomaticClubSelectionMode == GolfConstants.eAutomaticClubSelectionMode.DRIVER_PUTTER_ONLY)
		{
			forceSelectDriver();
		}
	}

	// A method to switch the meter mode to regular
	private void changeStrokeMeterToRegularMode()
	{
		strokeMeterRegular.gameObject.SetActive(true);
		strokeMeterPutting.gameObject.SetActive(false);
		strokeIndicator.localPosition = strokeIndicatorRegularHomePosition;
		currentStrokeMeterMode = eStrokeMeterMode.REGULAR;
	}

	// A method to switch the meter mode to putting
	private void changeStrokeMeterToPuttingMode()
	{
		strokeMeterRegular.gameObject.SetActive(false);
		strokeMeterPutting.gameObject.SetActive(true);
		strokeIndicator.localPosition = strokeIndicatorPuttingHomePosition;
		currentStrokeMeterMode = eStrokeMeterMode.PUTTING;
	}

	private void resetStrokeMeter()
	{
		if (currentStrokeMeterMode == eStrokeMeterMode.PUTTING)
		{
			strokeIndicator.localPosition = strokeIndicatorPuttingHomePosition;
		}
		else
		{
			strokeIndicator.localPosition = strokeIndicatorRegularHomePosition;
		}
	}

	private void refreshClubData()
	{
		// Refresh the automatic target as well
		chooseAutomaticShotTarget();

		// Refresh the UI
		if (GolfConstants.Clubs[currentClubIndex].ClubType == Club.eClubType.PUTTER)
		{
			changeStrokeMeterToPuttingMode();
		}
		else
		{
			changeStrokeMeterToRegularMode();
		}
	}
	#endregion

	#region Environmental Stuff
	// Method to generate a new random wind speed for this hole as well as a direction
	private void generateRandomWindAndRefreshData()
	{
		// Runs once per hole from StartHole. Ball, UI, particles and pin all receive the same
		// values.
		currentWindSpeedInMetersPerSecond = GameOptions.Instance.GetWindSpeed();
		currentWindDirection = GameOptions.Instance.GetWindDirection();

		// Refresh the speed and direction of the ball, the UI, and the wind particles
		ball.SetWindData(currentWindDirection, currentWindSpeedInMetersPerSecond);
		gameUI.RefreshWindData(currentWindDirection, currentWindSpeedInMetersPerSecond);
		myWindParticleWrangler.RefreshWindData(currentWindDirection, currentWindSpeedInMetersPerSecond);
		pin.SetWindData(currentWindDirection, currentWindSpeedInMetersPerSecond);
	}

	private void generateRandomGreenBreakAndRefreshData()
	{
		currentGreenBreakIntensity = GameOptions.Instance.GetGreenBreakIntensity();
		currentGreenBreakDirection = GameOptions.Instance.GetGreenBreakDirection();

		// Refresh the numbers for the ball, and put it in the UI
		ball.SetGreenBreakData(currentGreenBreakDirection, currentGreenBreakIntensity);
		gameUI.RefreshGreenBreakData(currentGreenBreakDirection, currentGreenBreakIntensity);
	}
	#endregion

	#region Fast Forward Stuff
	private void resumeNormalGameSpeed()
	{
		if (doingFastForward)
		{
			// Only restores the time scale that this component raised. If fast-forward is off,
			// Time.timeScale is left alone.
			Time.timeScale = 1f;
			doingFastForward = false;
			gameUI.HideFastForwardButton();
		}
	}
	#endregion

	#region Sound Stuff

	// Simple sounds for special situations
	[Header("Sound")]
	[SerializeField]
	private AudioClip sfx_WhiffedShot;
	[SerializeField]
	private AudioClip sfx_WildBackswing;

	// A collection of sound effects for hitting things and being awesome
	[Header("Soundbanks")]
	[SerializeField]
	private ZALTANEXSimpleSoundBank sb_PerfectPower;
	[SerializeField]
	private ZALTANEXSimpleSoundBank sb_PerfectAccuracy;
	[SerializeField]
	private ZALTANEXSimpleSoundBank sb_NiceShot;
	[SerializeField]
	private ZALTANEXSimpleSoundBank sb_NicePutt;

	// Our speaker
	private AudioSource mySpeaker;
	#endregion

	private void putBallInMotion()
	{
		gameUI.ShowFastForwardButton();

		// Play a stopping sound
		if (ball.CurrentGolfSurface == GolfConstants.eGolfSurface.GREEN)
		{
			// An integer Random.Range excludes the upper bound, so this plays 1 time in 5. The
			// checks below give 1 in 2 for perfect power, 1 in 3 for perfect accuracy, and 1 in 5
			// otherwise.
			if (Random.Range(0, 5) < 1)
			{
				sb_NicePutt.Play(mySpeaker);
			}
		}
		else
		{
			if (wasPerfectPower)
			{
				if (Random.Range(0, 2) < 1)
				{
					sb_PerfectPower.Play(mySpeaker);
				}
			}
			else if (Mathf.Abs(shotAccuracyError) < GameOptions.Instance.CurrentPerfectAccuracyTolerance)
			{
				if (Random.Range(0, 3) < 1)
				{
					sb_PerfectAccuracy.Play(mySpeaker);
				}
			}
			else
			{
				if (Random.Range(0, 5) < 1)
				{
					sb_NiceShot.Play(mySpeaker);
				}
			}
		}

		incrementStrokeCount();
		hideAiming();

		currentStrokeMode = eStrokeMode.BALL_IN_MOTION;
	}

	private void finishStrokeBookkeeping()
	{
		// Water and out of bounds add a penalty stroke on top of the stroke already counted, then
		// return the ball to the start of the shot.
		if (ball.CurrentGolfSurface == GolfConstants.eGolfSurface.WATER)
		{
			incrementStrokeCount();

			// Measured after the ball is moved back.
			ball.ResetBall(lastKnownGoodBallPosition);
			pinDistance = Vector3.Distance(ball.transform.position, pin.transform.position);
			forceSelectBestClub(ball.CurrentGolfSurface);
		}
		else if (ball.CurrentGolfSurface == GolfConstants.eGolfSurface.OUT_OF_BOUNDS)
		{
			incrementStrokeCount();

			ball.ResetBall(lastKnownGoodBallPosition);
			pinDistance = Vector3.Distance(ball.transform.position, pin.transform.position);
			forceSelectBestClub(ball.CurrentGolfSurface);
		}

		gameUI.RefreshPinDistanceStrokeCountAndBallLie(pinDistance, strokeCount, ball.CurrentGolfSurface);
		gameUI.HideShotResultDialog();

		// Reset all the stroke meter markers since it's a new stroke
		backSwingClickMarker.gameObject.SetActive(false);
		wildBackSwingClickMarker.gameObject.SetActive(false);
		followthroughClickMarker.gameObject.SetActive(false);

		currentStrokeMode = eStrokeMode.AIM;
		startAiming();
	}

	#region Pause and Hole Complete Stuff
	private void pauseTheGame()
	{
		gameUI.PauseGame();
	}

	private void unPauseTheGame()
	{
		gameUI.ResumeGame();
	}

	// A method to clean up any particles or other lingering debris.
	private void cleanUpDebris()
	{
		// Destroy any lingering divots and tees
		TeeOffTee[] teeOffers = FindObjectsOfType<TeeOffTee>();
		foreach (TeeOffTee teeOffer in teeOffers)
		{
			Destroy(teeOffer.gameObject);
		}
		DivotMark[] divots = FindObjectsOfType<DivotMark>();
		foreach (DivotMark divot in divots)
		{
			Destroy(divot.gameObject);
		}
	}
	#endregion

	#region Public Methods
	// A method to take in all the relevant data about a hole and set it up for play
	public void SetupHoleForPlay(GolfHoleDataPackage data)
	{
		hole.SetupHoleForPlay(data);
	}

	// A method to start a new golf hole
	public void StartHole()
	{
		cleanUpDebris();

		placeBallAtTee();
		pin.PlaceFlagInHole();

		// Reset less common stuff
		backSwingClickMarker.gameObject.SetActive(false);
		wildBackSwingClickMarker.gameObject.SetActive(false);
		followthroughClickMarker.gameObject.SetActive(false);
		changeStrokeMeterToRegularMode();

		// Randomize our wind
		generateRandomWindAndRefreshData();
		generateRandomGreenBreakAndRefreshData();

		// Update our pin distance and stroke-related meters.
		pinDistance = Vector3.Distance(ball.transform.position, pin.transform.position);
		gameUI.RefreshPinDistanceStrokeCountAndBallLie(pinDistance, strokeCount, ball.CurrentGolfSurface);

		// Cleared before club selection, so the first target points at the pin.
		haveChosenAutomaticTarget = false;
		if (GameOptions.Instance.AutomaticClubSelectionMode == GolfConstants.eAutomaticClubSelectionMode.AUTO_SELECT_ALL_CLUBS)
		{
			forceSelectBestClub(ball.CurrentGolfSurface);
		}
		else
		{
			forceSelectDriver();
		}

		cameraMover.FollowBall();
		cameraMover.SwitchToFairwayCamera();

		startFlyover();
	}

	// A method to be called when it's time to advance the stroke
	public void AdvanceStroke()
	{
		// Just indicate that we should advance the stroke on the next update tick
		advanceStroke = true;
	}

	// A method to be called for selecting the next club in sequence
	public void SelectNextClub()
	{
		currentClubIndex += 1;
		// The index is clamped at the ends and does not wrap.
		if (currentClubIndex == GolfConstants.CLUB_COUNT)
		{
			currentClubIndex = GolfConstants.CLUB_COUNT - 1;
		}
		refreshClubData();
	}

	// A method to be called for selecting the previous club in sequence
	public void SelectPreviousClub()
	{
		currentClubIndex -= 1;
		if (currentClubIndex < 0)
		{
			currentClubIndex = 0;
		}
		refreshClubData();
	}

	// A method to be called when we want the currently selected club name
	public string GetCurrentClubName()
	{
		return GolfConstants.Clubs[currentClubIndex].ClubName;
	}

	public Club.eClubType GetCurrentClubType()
	{
		return GolfConstants.Clubs[currentClubIndex].ClubType;
	}

	public float GetCurrentClubYardDistance()
	{
		return GolfConstants.Clubs[currentClubIndex].YardDistance;
	}

	public void BeginAdjustingAim(bool moveLeft)
	{
		// Must be in one of these modes, else the aiming is controlled by the ball settling
		if (currentStrokeMode == eStrokeMode.AIM || currentStrokeMode == eStrokeMode.SHOT_READY)
		{
			// If you're already ready from a stroke, finish that and go back to being in the aim mode
			finishStrokeBookkeeping();

			if (moveLeft)
			{
                currentAimingRotationDegreesPerSecond = aimLeftRotationDegreesPerSecond;
			}
			else
			{
				currentAimingRotationDegreesPerSecond = aimRightRotationDegreesPerSecond;
			}
			// Each new press restarts the speed ramp from zero.
			consecutiveAimingSeconds = 0f;
			currentlyAdjustingAim = true;

			startAiming();
		}
	}

	public void EndAdjustingAim()
	{
		currentlyAdjustingAim = false;
	}

	// A method to speed up the game during the current stroke
	public void FastForwardThisStroke()
	{
		// Fast-forward is allowed only while the ball is in flight, and only once per stroke.
		// resumeNormalGameSpeed restores the time scale when the ball stops or sinks.
		if (!doingFastForward && currentStrokeMode == eStrokeMode.BALL_IN_MOTION)
		{
			doingFastForward = true;
			Time.timeScale = GolfConstants.FAST_FORWARD_TIME_SCALE;
		}
	}
	#endregion
}
