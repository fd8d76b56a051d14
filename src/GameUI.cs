/*
 * Drives the in-round heads-up display for a golf game: the club panel, distance to the pin,
 * stroke count, ball lie, wind and green-break indicators, the shot and hole result dialogs with
 * their announcer icons and sound banks, and a scorecard that doubles as the pause menu. Club
 * selection, aiming and fast-forward requests go to a StrokeHandler, and the panel is then read
 * back from it. Pause, resume, continue, retire and end-round requests go to the GolfGameManager
 * singleton. Every sound plays through one AudioSource that Awake takes from this GameObject, and
 * the fast-forward panel slides between two positions that Awake also captures.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Galtefen.Utilities;

/// <summary>
/// Other game code and UI buttons call its public methods. It holds no game state of its own beyond
/// the fast-forward positions and the audio source, so each Refresh or Show call fully redraws its
/// part of the display from its arguments or from the stroke handler.
/// </summary>
public class GameUI : MonoBehaviour {

    //=====================================
    // Private Member Data
    //=====================================
    [Header("Club Icons")]
    [SerializeField] private Sprite clubIconDriver;
    [SerializeField] private Sprite clubIconWoods;
    [SerializeField] private Sprite clubIconIrons;
    [SerializeField] private Sprite clubIconWedges;
    [SerializeField] private Sprite clubIconPutter;


    /// <summary>
    /// Labels and indicators that stay on screen during play. The club and ball-lie fields are
    /// rewritten on every refresh, so edits made to them in the scene are overwritten at runtime.
    /// </summary>
    [Header("Club Panel")]
    [SerializeField] private TextMeshProUGUI ballLieText;
    [SerializeField] private Image clubIconImage;
    [SerializeField] private TextMeshProUGUI clubNameText;
    [SerializeField] private TextMeshProUGUI clubDistanceText;
    /// <summary>
    /// Source of truth for the selected club and the target of every aim, advance and fast-forward
    /// request made by this UI.
    /// </summary>
    [SerializeField] private StrokeHandler strokeHandler;
    [SerializeField] private TextMeshProUGUI strokeCountText;
    [SerializeField] private TextMeshProUGUI pinDistanceText;
    [SerializeField] private Image windDirectionIndicator;
    [SerializeField] private Image windDirectionNoWindIndicator;
    [SerializeField] private TextMeshProUGUI windSpeedText;
    [SerializeField] private Image greenBreakDirectionIndicator;
    [SerializeField] private Image greenBreakNoBreakIndicator;
    [SerializeField] private TextMeshProUGUI breakIntensityText;
    [SerializeField] private TextMeshProUGUI holeNumberText;
    [SerializeField] private TextMeshProUGUI holeParText;
    /// <summary>
    /// Moved horizontally rather than deactivated. Its scene position becomes the visible position,
    /// which Awake captures.
    /// </summary>
    [SerializeField] private RectTransform fastForwardPanel;


    /// <summary>
    /// The shot result sprites are chosen by the surface the ball came to rest on. The dialog stays
    /// active until HideShotResultDialog runs, which AdvanceStroke also calls.
    /// </summary>
    [Header("Shot Results")]
    [SerializeField] private RectTransform shotResultDialog;
    [SerializeField] private Image shotResultImage;
    [SerializeField] private TextMeshProUGUI shotResultYardDistanceText;
    /// <summary>
    /// Given the same string as the main distance label so that the two layered texts always match.
    /// </summary>
    [SerializeField] private TextMeshProUGUI shotResultYardDistanceShadowText;
    [SerializeField] private Sprite shotResultFairway;
    [SerializeField] private Sprite shotResultGreen;
    [SerializeField] private Sprite shotResultRough;
    [SerializeField] private Sprite shotResultDeepRough;
    [SerializeField] private Sprite shotResultBunker;
    [SerializeField] private Sprite shotResultWater;
    [SerializeField] private Sprite shotResultCartPath;
    [SerializeField] private Sprite shotResultOutOfBounds;

    /// <summary>
    /// Both announcer images switch between a normal and a surprised sprite together; the shot and
    /// hole dialogs each have their own pair of images.
    /// </summary>
    [Header("Announcer Icons")]
    [SerializeField] private Image announcerIconShotResultImageJake;
    [SerializeField] private Image announcerIconShotResultImageChris;
    [SerializeField] private Image announcerIconHoleResultImageJake;
    [SerializeField] private Image announcerIconHoleResultImageChris;
    [SerializeField] private Sprite jakeIconNormal;
    [SerializeField] private Sprite jakeIconSurprised;
    [SerializeField] private Sprite chrisIconNormal;
    [SerializeField] private Sprite chrisIconSurprised;

    /// <summary>
    /// One sprite per hole result. The chip-in token is a separate overlay shown only when the hole
    /// ended with a chip-in.
    /// </summary>
    [Header("Hole Results")]
    [SerializeField] private RectTransform holeResultDialog;
    [SerializeField] private Image holeResultImage;
    [SerializeField] private Image holeResultChipInTokenImage;
    [SerializeField] private Sprite holeResultHoleInOne;
    [SerializeField] private Sprite holeResultAlbatross;
    [SerializeField] private Sprite holeResultEagle;
    [SerializeField] private Sprite holeResultBirdie;
    [SerializeField] private Sprite holeResultPar;
    [SerializeField] private Sprite holeResultBogey;
    [SerializeField] private Sprite holeResultDoubleBogey;
    [SerializeField] private Sprite holeResultTripleBogey;
    [SerializeField] private Sprite holeResultDisaster;

    /// <summary>
    /// The scorecard dialog serves both the between-holes summary and the pause menu;
    /// ShowScorecardDialog and PauseGame choose which buttons are visible.
    /// </summary>
    [Header("Scorecard")]
    [SerializeField] private RectTransform scorecardDialog;
    /// <summary>
    /// Shown only on the final-hole scorecard, together with the save-screenshot button.
    /// </summary>
    [SerializeField] private Image scorecardSaveScreenshotImage;
    [SerializeField] private Button saveScreenshotButton;
    [SerializeField] private TextMeshProUGUI difficultySummaryText;
    [SerializeField] private TextMeshProUGUI screenshotSaveLocationText;
    [SerializeField] private Button continueGameButton;
    [SerializeField] private Button endRoundButton;
    [SerializeField] private Button resumeGameButton;
    [SerializeField] private Button retireButton;

    [Header("Confirm Retire Dialog")]
    [SerializeField] private RectTransform confirmRetireDialog;

    // Scorecard Score Tiles
    [SerializeField] private TextMeshProUGUI[] teeDistanceTexts;
    /// <summary>
    /// The tee, par and score arrays must each have exactly one entry per hole.
    /// LoadFrontNineHoleData and RefreshFrontNineScoreData refuse data of any other length.
    /// </summary>
    [SerializeField] private TextMeshProUGUI[] holeParTexts;
    [SerializeField] private TextMeshProUGUI totalParText;
    [SerializeField] private TextMeshProUGUI[] holeScoreTexts;
    [SerializeField] private TextMeshProUGUI totalScoreText;

    /// <summary>
    /// Each bank is played through the shared speaker when the matching shot result or hole result
    /// dialog opens.
    /// </summary>
    [Header("Soundbanks for Ball Lie")]
    [SerializeField] private ZALTANEXSimpleSoundBank sb_Fairway;
    [SerializeField] private ZALTANEXSimpleSoundBank sb_Green;
    [SerializeField] private ZALTANEXSimpleSoundBank sb_Rough;
    [SerializeField] private ZALTANEXSimpleSoundBank sb_DeepRough;
    [SerializeField] private ZALTANEXSimpleSoundBank sb_CartPath;
    [SerializeField] private ZALTANEXSimpleSoundBank sb_Bunker;
    [SerializeField] private ZALTANEXSimpleSoundBank sb_Water;
    [SerializeField] private ZALTANEXSimpleSoundBank sb_OutofBounds;

    /// <summary>
    /// The chip-in clip is played with PlayOneShot on top of the hole result bank, so both can be
    /// heard at once.
    /// </summary>
    [Header("Hole Results")]
    [SerializeField] private AudioClip sfx_HoleResultChipIn;
    [Header("Soundbanks for Hole Result")]
    [SerializeField] private ZALTANEXSimpleSoundBank sb_HoleInOne;
    [SerializeField] private ZALTANEXSimpleSoundBank sb_Albatross;
    [SerializeField] private ZALTANEXSimpleSoundBank sb_Eagle;
    [SerializeField] private ZALTANEXSimpleSoundBank sb_Birdie;
    [SerializeField] private ZALTANEXSimpleSoundBank sb_Par;
    [SerializeField] private ZALTANEXSimpleSoundBank sb_Bogey;
    [SerializeField] private ZALTANEXSimpleSoundBank sb_DoubleBogey;
    [SerializeField] private ZALTANEXSimpleSoundBank sb_TripleBogey;
    [SerializeField] private ZALTANEXSimpleSoundBank sb_Disaster;

    /// <summary>
    /// Assigned to the speaker's clip and started with Play, which replaces whatever clip that
    /// AudioSource was playing.
    /// </summary>
    [Header("UI")]
    [SerializeField] private AudioClip sfx_PauseGame;
    [SerializeField] private AudioClip sfx_UnPauseGame;


    /// <summary>
    /// Both positions start at zero and receive real values in Awake, so moving the panel before
    /// Awake has run would put it at the origin.
    /// </summary>
    private Vector2 fastForwardShowPosition = Vector2.zero;
    /// <summary>
    /// Equal to the show position minus 140 units on x, so the hidden panel sits to the left of its
    /// visible place.
    /// </summary>
    private Vector2 fastForwardHidePosition = Vector2.zero;

        
    //=====================================
    // AWAKE/START/UPDATE
    //=====================================
    private AudioSource mySpeaker;
    /// <summary>
    /// Must run before anything shows or hides the fast-forward panel or plays a sound, because it
    /// fills in both panel positions and the speaker reference.
    /// </summary>
    private void Awake() {

        fastForwardShowPosition = fastForwardPanel.anchoredPosition;

        // Just hide it, but slightly off screen
        fastForwardHidePosition = fastForwardShowPosition - new Vector2(140.0f, 0.0f);

        // Every sound in this class goes through this one AudioSource, so the GameObject needs an
        // AudioSource component for the Play and PlayOneShot calls to work.
        mySpeaker = this.gameObject.GetComponent<AudioSource>();
    }

    /// <summary>
    /// Fills in the club panel once at start-up, then parks the fast-forward panel at its hidden
    /// position until ShowFastForwardButton is called.
    /// </summary>
    void Start() {

        refreshClubNameText();

        // Just hide it on start. It'll move out if needed
        HideFastForwardButton();
    }

    void Update() {

    }


    //=====================================
    // Starter Code
    //=====================================

    public void SelectNextClub() {
        // The stroke handler changes the club first and the panel is redrawn afterwards; calling
        // the steps in the other order would show the old club.
        strokeHandler.SelectNextClub();
        refreshClubNameText();
    }

    public void SelectPreviousClub() {
        strokeHandler.SelectPreviousClub();
        refreshClubNameText();
    }

    /// <summary>
    /// Redraws the icon, name and carry distance from whatever club the stroke handler currently
    /// reports. It is also reached through ForceRefreshClubName when the club changes somewhere
    /// other than these buttons.
    /// </summary>
    private void refreshClubNameText() {

        Club.eClubType currClubType = strokeHandler.GetCurrentClubType();

        switch (currClubType) {

            case Club.eClubType.DRIVER:
                clubIconImage.overrideSprite = clubIconDriver;
                break;
            case Club.eClubType.WOOD:
                clubIconImage.overrideSprite = clubIconWoods;
                break;
            case Club.eClubType.IRON:
                clubIconImage.overrideSprite = clubIconIrons;
                break;
            case Club.eClubType.WEDGE:
            // Plain wedges and sand wedges share one icon. The name text below still tells them
            // apart.
            case Club.eClubType.SAND_WEDGE:
                clubIconImage.overrideSprite = clubIconWedges;
                break;
            case Club.eClubType.PUTTER:
                clubIconImage.overrideSprite = clubIconPutter;
                break;
            // An unknown club type logs an error and leaves the previous icon in place, but the
            // name and distance text are still updated below.
            default:
                Debug.LogError("GameUI given unknown club type '" + currClubType + "' on refresh");
                break;
        }

        clubNameText.text = strokeHandler.GetCurrentClubName();
        // The distance is joined to " yds." as the stroke handler returns it, with no formatting
        // of its own; a value of 250 reads "250 yds.".
        clubDistanceText.text = strokeHandler.GetCurrentClubYardDistance() + " yds.";
    }

    /// <summary>
    /// Public entry point for code outside this class that changes the club without using the next
    /// or previous buttons.
    /// </summary>
    public void ForceRefreshClubName() {
        refreshClubNameText();
    }

    /// <summary>
    /// Redraws the three lie-related labels together. The distance is shown to one decimal, so
    /// 143.27 reads "Current Distance to Pin: 143.3 yds.", and the stroke count is joined as given.
    /// </summary>
    public void RefreshPinDistanceStrokeCountAndBallLie(float pinDistance, int strokeCount, GolfConstants.eGolfSurface surface) {

        pinDistanceText.text = String.Format("Current Distance to Pin: {0:0.0} yds.", pinDistance);
        strokeCountText.text = "Strokes: " + strokeCount;

        switch (surface) {

            case GolfConstants.eGolfSurface.BUNKER:
                ballLieText.text = "(Bunker)";
                break;

            case GolfConstants.eGolfSurface.CART_PATH:
                ballLieText.text = "(Cart Path)";
                break;

            case GolfConstants.eGolfSurface.DEEP_ROUGH:
                ballLieText.text = "(Deep Rough)";
                break;

            case GolfConstants.eGolfSurface.FAIRWAY:
                ballLieText.text = "(Fairway)";
                break;

            case GolfConstants.eGolfSurface.GREEN:
                ballLieText.text = "(Green)";
                break;

            case GolfConstants.eGolfSurface.OUT_OF_BOUNDS:
                // The out-of-bounds and water cases both set the lie label to empty parentheses.
                ballLieText.text = "()";
                break;

            case GolfConstants.eGolfSurface.ROUGH:
                ballLieText.text = "(Rough)";
                break;

            case GolfConstants.eGolfSurface.WATER:
                ballLieText.text = "()";
                break;

            // An unrecognised surface logs an error and shows "(???)", so the label never keeps a
            // stale lie.
            default:

                Debug.LogError("GameUI.RefreshPinDistanceStrokeCountAndBallLie():: Given unknown result surface '" + surface + "'.");
                ballLieText.text = "(???)";
                break;
        }
    }

    /// <summary>
    /// Only the x and z parts of the direction are used; the y part does not affect the indicator.
    /// </summary>
    public void RefreshWindData(Vector3 windDirection, float windSpeedInMetersPerSecond) {

        // Atan2 gives the heading in the x–z plane and 90 degrees are subtracted. A wind along +z
        // gives atan2(1, 0) = 90, so the rotation is 0. A wind along +x gives 0 - 90 = -90, a
        // quarter turn clockwise on the UI.
        float angle = Mathf.Atan2(windDirection.z, windDirection.x) * Mathf.Rad2Deg - 90.0f;


        // Only a speed exactly equal to the minimum wind speed counts as calm and shows the
        // no-wind indicator. Any other value shows the arrow and the speed.
        if (windSpeedInMetersPerSecond == GolfConstants.MIN_WIND_SPEED) {

            windDirectionNoWindIndicator.gameObject.SetActive(true);
            windDirectionIndicator.gameObject.SetActive(false);
            windSpeedText.text = "Calm";
        }
        else {

            // There's some wind this round
            windDirectionNoWindIndicator.gameObject.SetActive(false);
            windDirectionIndicator.gameObject.SetActive(true);


            // The rotation is applied only when there is wind, so the hidden arrow keeps its last
            // angle while the calm indicator is shown.
            windDirectionIndicator.rectTransform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, angle));
            // Shown with two decimals, so 3.456 reads "3.46 m/s".
            windSpeedText.text = string.Format("{0:0.00} m/s", windSpeedInMetersPerSecond);
        }
    }

    /// <summary>
    /// Uses the same x–z heading math as RefreshWindData, then picks a strength label by comparing
    /// the intensity against ascending thresholds.
    /// </summary>
    public void RefreshGreenBreakData(Vector3 breakDirection, float breakIntensity) {

        float angle = Mathf.Atan2(breakDirection.z, breakDirection.x) * Mathf.Rad2Deg - 90.0f;

        // Strictly below the flat threshold counts as flat. An intensity equal to that threshold
        // falls through to the labelled branch.
        if (breakIntensity < GolfConstants.GREEN_BREAK_FLAT_THRESHOLD) {

            greenBreakNoBreakIndicator.gameObject.SetActive(true);
            greenBreakDirectionIndicator.gameObject.SetActive(false);
            // The angle is zeroed so that the arrow is left unrotated while the flat indicator is
            // shown.
            angle = 0.0f;
            breakIntensityText.text = "Flat";
        }
        else {

            greenBreakNoBreakIndicator.gameObject.SetActive(false);
            greenBreakDirectionIndicator.gameObject.SetActive(true);

            // The checks use "<=" in ascending order, so the first threshold that is at least the
            // intensity picks the label; a value exactly on the light threshold reads "Light".
            if (breakIntensity <= GolfConstants.GREEN_BREAK_LIGHT_THRESHOLD) {
                breakIntensityText.text = "Light";
            }
            else if (breakIntensity <= GolfConstants.GREEN_BREAK_MEDIUM_THRESHOLD) {
                breakIntensityText.text = "Medium";
            }
            else if (breakIntensity <= GolfConstants.GREEN_BREAK_HEAVY_THRESHOLD) {
                breakIntensityText.text = "Heavy";
            }
        }

        // Runs in both branches, unlike the wind arrow, so the break arrow always matches the last
        // call.
        greenBreakDirectionIndicator.rectTransform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, angle));
    }

    /// <summary>
    /// Both labels are built by joining the numbers, so hole 7 with par 4 reads "Hole 7" and "Par
    /// 4".
    /// </summary>
    public void SetHoleData(int holeNumber, int holePar) {
        holeNumberText.text = "Hole " + holeNumber;
        holeParText.text = "Par " + holePar;
    }

    /// <summary>
    /// Show and hide only move the panel between the two positions from Awake; the panel stays
    /// active throughout.
    /// </summary>
    public void ShowFastForwardButton() {
        fastForwardPanel.anchoredPosition = fastForwardShowPosition;
    }
    public void HideFastForwardButton() {
        fastForwardPanel.anchoredPosition = fastForwardHidePosition;
    }

    /// <summary>
    /// Sets the result sprite, the announcer expressions and the lie sound for the landing surface,
    /// then fills in the distance and opens the dialog.
    /// </summary>
    public void ShowShotResultDialog(GolfConstants.eGolfSurface resultSurface, float shotDistanceInYards) {

        // Out of bounds and water switch both announcers to their surprised sprites. Every other
        // known surface uses the normal ones.
        switch (resultSurface) {

            case GolfConstants.eGolfSurface.BUNKER:
                shotResultImage.overrideSprite = shotResultBunker;
                announcerIconShotResultImageChris.overrideSprite = chrisIconNormal;
                announcerIconShotResultImageJake.overrideSprite = jakeIconNormal;
                sb_Bunker.Play(mySpeaker);
                break;
            case GolfConstants.eGolfSurface.CART_PATH:
                shotResultImage.overrideSprite = shotResultCartPath;
                announcerIconShotResultImageChris.overrideSprite = chrisIconNormal;
                announcerIconShotResultImageJake.overrideSprite = jakeIconNormal;
                sb_CartPath.Play(mySpeaker);
                break;
            case GolfConstants.eGolfSurface.DEEP_ROUGH:
                shotResultImage.overrideSprite = shotResultDeepRough;
                announcerIconShotResultImageChris.overrideSprite = chrisIconNormal;
                announcerIconShotResultImageJake.overrideSprite = jakeIconNormal;
                sb_DeepRough.Play(mySpeaker);
                break;
            case GolfConstants.eGolfSurface.FAIRWAY:
                shotResultImage.overrideSprite = shotResultFairway;
                announcerIconShotResultImageChris.overrideSprite = chrisIconNormal;
                announcerIconShotResultImageJake.overrideSprite = jakeIconNormal;
                sb_Fairway.Play(mySpeaker);
                break;
            case GolfConstants.eGolfSurface.GREEN:
                shotResultImage.overrideSprite = shotResultGreen;
                announcerIconShotResultImageChris.overrideSprite = chrisIconNormal;
                announcerIconShotResultImageJake.overrideSprite = jakeIconNormal;
                sb_Green.Play(mySpeaker);
                break;
            case GolfConstants.eGolfSurface.OUT_OF_BOUNDS:
                shotResultImage.overrideSprite = shotResultOutOfBounds;
                announcerIconShotResultImageChris.overrideSprite = chrisIconSurprised;
                announcerIconShotResultImageJake.overrideSprite = jakeIconSurprised;
                sb_OutofBounds.Play(mySpeaker);
                break;
            case GolfConstants.eGolfSurface.ROUGH:
                shotResultImage.overrideSprite = shotResultRough;
                announcerIconShotResultImageChris.overrideSprite = chrisIconNormal;
                announcerIconShotResultImageJake.overrideSprite = jakeIconNormal;
                sb_Rough.Play(mySpeaker);
                break;
            case GolfConstants.eGolfSurface.WATER:
                announcerIconShotResultImageChris.overrideSprite = chrisIconSurprised;
                announcerIconShotResultImageJake.overrideSprite = jakeIconSurprised;
                shotResultImage.overrideSprite = shotResultWater;
                sb_Water.Play(mySpeaker);
                break;
            // An unknown surface logs an error, shows the out-of-bounds sprite with surprised
            // announcers and plays no sound bank.
            default:

                Debug.LogError("GameUI.ShowShotResultsDialog():: Given unknown result surface '" + resultSurface + "'.");
                shotResultImage.overrideSprite = shotResultOutOfBounds;
                announcerIconShotResultImageChris.overrideSprite = chrisIconSurprised;
                announcerIconShotResultImageJake.overrideSprite = jakeIconSurprised;
                break;
        }

        // One decimal place, so 212.46 yards reads "212.5 yds.".
        shotResultYardDistanceText.text = String.Format("{0:0.0} yds.", shotDistanceInYards);
        shotResultYardDistanceShadowText.text = shotResultYardDistanceText.text;
        // The dialog is activated only after its contents are set, so it never shows the previous
        // shot's values.
        shotResultDialog.gameObject.SetActive(true);
    }

    public void HideShotResultDialog() {
        shotResultDialog.gameObject.SetActive(false);
    }

    /// <summary>
    /// Works like ShowShotResultDialog but for the finished hole, with an optional chip-in overlay
    /// and sound.
    /// </summary>
    public void ShowHoleResultDialog(GolfConstants.eHoleResult result, bool wasChipIn) {

        // Albatross, eagle, triple bogey and disaster use the surprised announcers. The other
        // named results, including a hole in one, use the normal ones.
        switch (result) {
            case GolfConstants.eHoleResult.HOLE_IN_ONE:
                holeResultImage.overrideSprite = holeResultHoleInOne;
                announcerIconHoleResultImageChris.overrideSprite = chrisIconNormal;
                announcerIconHoleResultImageJake.overrideSprite = jakeIconNormal;
                sb_HoleInOne.Play(mySpeaker);
                break;
            case GolfConstants.eHoleResult.ALBATROSS:
                holeResultImage.overrideSprite = holeResultAlbatross;
                announcerIconHoleResultImageChris.overrideSprite = chrisIconSurprised;
                announcerIconHoleResultImageJake.overrideSprite = jakeIconSurprised;
                sb_Albatross.Play(mySpeaker);
                break;
            case GolfConstants.eHoleResult.EAGLE:
                holeResultImage.overrideSprite = holeResultEagle;
                announcerIconHoleResultImageChris.overrideSprite = chrisIconSurprised;
                announcerIconHoleResultImageJake.overrideSprite = jakeIconSurprised;
                sb_Eagle.Play(mySpeaker);
                break;
            case GolfConstants.eHoleResult.BIRDIE:
                holeResultImage.overrideSprite = holeResultBirdie;
                announcerIconHoleResultImageChris.overrideSprite = chrisIconNormal;
                announcerIconHoleResultImageJake.overrideSprite = jakeIconNormal;
                sb_Birdie.Play(mySpeaker);
                break;
            case GolfConstants.eHoleResult.PAR:
                holeResultImage.overrideSprite = holeResultPar;
                announcerIconHoleResultImageChris.overrideSprite = chrisIconNormal;
                announcerIconHoleResultImageJake.overrideSprite = jakeIconNormal;
                sb_Par.Play(mySpeaker);
                break;
            case GolfConstants.eHoleResult.BOGEY:
                holeResultImage.overrideSprite = holeResultBogey;
                announcerIconHoleResultImageChris.overrideSprite = chrisIconNormal;
                announcerIconHoleResultImageJake.overrideSprite = jakeIconNormal;
                sb_Bogey.Play(mySpeaker);
                break;
            case GolfConstants.eHoleResult.DOUBLE_BOGEY:
                holeResultImage.overrideSprite = holeResultDoubleBogey;
                announcerIconHoleResultImageChris.overrideSprite = chrisIconNormal;
                announcerIconHoleResultImageJake.overrideSprite = jakeIconNormal;
                sb_DoubleBogey.Play(mySpeaker);
                break;
            case GolfConstants.eHoleResult.TRIPLE_BOGEY:
                holeResultImage.overrideSprite = holeResultTripleBogey;
                announcerIconHoleResultImageChris.overrideSprite = chrisIconSurprised;
                announcerIconHoleResultImageJake.overrideSprite = jakeIconSurprised;
                sb_TripleBogey.Play(mySpeaker);
                break;
            case GolfConstants.eHoleResult.DISASTER:
                holeResultImage.overrideSprite = holeResultDisaster;
                announcerIconHoleResultImageChris.overrideSprite = chrisIconSurprised;
                announcerIconHoleResultImageJake.overrideSprite = jakeIconSurprised;
                sb_Disaster.Play(mySpeaker);
                break;
            default:
                // An unknown result only logs an error and leaves the previous sprites in place.
                // The chip-in handling and the opening of the dialog still run.
                Debug.LogError("GameUI.ShowHoleResultDialog():: Given unknown result  '" + result + "'.");
                break;
        }

        // The token is set in both branches so a chip-in overlay from an earlier hole does not
        // carry over.
        if (wasChipIn) {
            holeResultChipInTokenImage.gameObject.SetActive(true);

            mySpeaker.PlayOneShot(sfx_HoleResultChipIn);
        }
        else {
            holeResultChipInTokenImage.gameObject.SetActive(false);
        }

        // Opened last, after the sprites and the token are in their final state.
        holeResultDialog.gameObject.SetActive(true);
    }

    public void HideHoleResultDialog() {
        holeResultDialog.gameObject.SetActive(false);
    }

    /// <summary>
    /// Picks the scorecard's button set before opening it. After the final hole only the end-round
    /// button and the screenshot controls are shown. Between holes, continue and retire are shown.
    /// </summary>
    public void ShowScorecardDialog(bool isFinalHole) {

        if (isFinalHole) {

            difficultySummaryText.text = GameOptions.Instance.GetGameDifficultyString();
            // Clears the message left by an earlier save, and the button is re-enabled just below,
            // so a fresh save can be made.
            screenshotSaveLocationText.text = "";
            saveScreenshotButton.gameObject.SetActive(true);
            scorecardSaveScreenshotImage.gameObject.SetActive(true);
            retireButton.gameObject.SetActive(false);
            resumeGameButton.gameObject.SetActive(false);
            continueGameButton.gameObject.SetActive(false);
            endRoundButton.gameObject.SetActive(true);
        }
        else {

            // Hides the screenshot image between holes; the pause and final-hole paths choose the
            // other buttons.
            scorecardSaveScreenshotImage.gameObject.SetActive(false);
            endRoundButton.gameObject.SetActive(false);
            resumeGameButton.gameObject.SetActive(false);
            retireButton.gameObject.SetActive(true);
            continueGameButton.gameObject.SetActive(true);
        }

        // The dialog is activated after the buttons are chosen, so a button from the other mode is
        // never visible for a frame.
        scorecardDialog.gameObject.SetActive(true);
    }

    /// <summary>
    /// Opens the same scorecard dialog as a pause menu: resume and retire are visible, continue and
    /// end-round are hidden. The game manager is paused afterwards.
    /// </summary>
    public void PauseGame() {

        // Setting the clip and calling Play stops any clip already playing on the shared speaker.
        // PlayOneShot elsewhere in this class layers sounds instead.
        mySpeaker.clip = sfx_PauseGame;
        mySpeaker.Play();

        continueGameButton.gameObject.SetActive(false);
        endRoundButton.gameObject.SetActive(false);
        resumeGameButton.gameObject.SetActive(true);
        retireButton.gameObject.SetActive(true);
        scorecardDialog.gameObject.SetActive(true);

        // The pause request goes to the manager after the dialog is open, so the menu is already
        // up when the game pauses.
        GolfGameManager.Instance.PauseGame();
    }

    /// <summary>
    /// Undoes PauseGame: plays the unpause clip, closes the scorecard and asks the manager to
    /// unpause.
    /// </summary>
    public void ResumeGame() {

        mySpeaker.clip = sfx_UnPauseGame;
        mySpeaker.Play();

        scorecardDialog.gameObject.SetActive(false);
        GolfGameManager.Instance.UnPauseGame();
    }

    /// <summary>
    /// Opens only the confirmation; nothing else changes until ConfirmRetire or DenyRetire is
    /// chosen.
    /// </summary>
    public void AskRetire() {
        confirmRetireDialog.gameObject.SetActive(true);
    }

    /// <summary>
    /// Closes both dialogs, unpauses through the manager and then returns to the main menu.
    /// </summary>
    public void ConfirmRetire() {
        confirmRetireDialog.gameObject.SetActive(false);
        scorecardDialog.gameObject.SetActive(false);
        // Unpausing comes before the return to the main menu, balancing the PauseGame call that
        // led to the retire button.
        GolfGameManager.Instance.UnPauseGame();
        GolfGameManager.Instance.ReturnToMainMenu();
    }

    /// <summary>
    /// Closes only the confirmation, leaving the paused scorecard open beneath it.
    /// </summary>
    public void DenyRetire() {
        confirmRetireDialog.gameObject.SetActive(false);
    }

    /// <summary>
    /// Used from the between-holes scorecard: the dialog closes before the manager moves on to the
    /// next hole.
    /// </summary>
    public void ContinueGame() {
        
        Debug.Log("Continuing Game...");

        scorecardDialog.gameObject.SetActive(false);
        GolfGameManager.Instance.ContinueGameAfterScorecard();
    }

    /// <summary>
    /// Leaves the scorecard as it is and asks the manager to return to the main menu.
    /// </summary>
    public void EndRound() {
        Debug.Log("Ending Round...");
        GolfGameManager.Instance.ReturnToMainMenu();
    }

    /// <summary>
    /// Hands off to the how-to-play singleton; this class keeps no state about that screen.
    /// </summary>
    public void ShowHowToPlayScreen() {
        HowToPlayUI.Instance.OpenHowToPlayScreen();
    }

    /// <summary>
    /// Fills in the fixed parts of the scorecard for every hole and resets the scores. If any of
    /// the three tile arrays differs in length from the data, it logs an error and changes nothing.
    /// </summary>
    public void LoadFrontNineHoleData(GolfHoleDataPackage[] golfData, int totalPar) {

        // All three arrays are checked, but the message reports only the tee-distance array's
        // length as the expected one.
        if (teeDistanceTexts.Length != golfData.Length || holeParTexts.Length != golfData.Length || holeScoreTexts.Length != golfData.Length) {
            Debug.LogError("GameUI:: Scorecard is being asked to load golfData length " + golfData.Length + " but should be " + teeDistanceTexts.Length);
            return;
        }

        for (int i = 0; i < golfData.Length; i++) {
            // The yardage is rounded to a whole number, so 412.6 reads "413".
            teeDistanceTexts[i].text = string.Format("{0:0}", golfData[i].TotalHoleYardDistance());
            holeParTexts[i].text = "" + golfData[i].HolePar;
            // Clearing the score tiles here means a reloaded card starts blank until
            // RefreshFrontNineScoreData is called.
            holeScoreTexts[i].text = "";
        }

        // The total par is taken from the caller, not summed from the hole data, and the total
        // score starts at "0".
        totalParText.text = "" + totalPar;
        totalScoreText.text = "0";
    }

    /// <summary>
    /// Rewrites every score tile and the total from a full scores array, one entry per hole. A
    /// length mismatch logs an error and leaves the card unchanged.
    /// </summary>
    public void RefreshFrontNineScoreData(int[] scores, int totalScore, int totalScoreDeltaFromPar) {

        if (holeScoreTexts.Length != scores.Length) {
            Debug.LogError("GameUI:: Scorecard is being asked to refresh scores update length " + scores.Length + " but should be " + holeScoreTexts.Length);
            return;
        }

        for (int i = 0; i < holeScoreTexts.Length; i++) {
            // A score of 0 is shown as a blank tile, which is how holes not yet played stay empty.
            if (scores[i] != 0) {
                holeScoreTexts[i].text = "" + scores[i];
            }
            else {
                holeScoreTexts[i].text = "";
            }
        }

        // The colour and sign follow the difference from par. A total of 39 at +3 reads "39(+3)"
        // in red, 34 at -2 reads "34(-2)" in green (the minus sign comes from the number itself),
        // and 36 at 0 reads "36(0)" in black.
        if (totalScoreDeltaFromPar > 0)

        {
            totalScoreText.color = Color.red;
            totalScoreText.text = "" + totalScore + "(+" + totalScoreDeltaFromPar + ")";
        }
        else if (totalScoreDeltaFromPar < 0) {

            totalScoreText.color = Color.green;
            totalScoreText.text = "" + totalScore + "(" + totalScoreDeltaFromPar + ")";
        }
        else if (totalScoreDeltaFromPar == 0) {

            totalScoreText.color = Color.black;
            totalScoreText.text = "" + totalScore + "(" + totalScoreDeltaFromPar + ")";
        }
    }

    /// <summary>
    /// Takes a screenshot through the ScreenshotHelper on this GameObject, shows the name it
    /// returns and hides the save button, so each showing of the final scorecard allows one save.
    /// </summary>
    public void SaveScoreScreenshot() {

        // GetComponent returns null when no ScreenshotHelper is attached, so one must sit on the
        // same GameObject as this UI.
        string fileName = this.gameObject.GetComponent<ScreenshotHelper>().CaptureScreenshot();
        screenshotSaveLocationText.text = "Score '" + fileName + "' has been saved.";
        saveScreenshotButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// The stroke handler advances first, and the shot result dialog is hidden after it.
    /// </summary>
    public void AdvanceStroke() {
        strokeHandler.AdvanceStroke();

        HideShotResultDialog();
    }

    /// <summary>
    /// Each Start call is meant to be matched by a Stop call, for example on button press and
    /// release. The boolean selects left (true) or right (false).
    /// </summary>
    public void StartAimingShotLeft() {
        strokeHandler.BeginAdjustingAim(true);
    }

    /// <summary>
    /// Left and right stop the same way, because EndAdjustingAim takes no direction.
    /// </summary>
    public void StopAimingShotLeft() {
        strokeHandler.EndAdjustingAim();
    }

    public void StartAimingShotRight() {
        strokeHandler.BeginAdjustingAim(false);
    }

    public void StopAimingShotRight() {
        strokeHandler.EndAdjustingAim();
    }

    /// <summary>
    /// Forwards the request to the stroke handler. Showing and hiding the fast-forward panel is
    /// left to ShowFastForwardButton and HideFastForwardButton.
    /// </summary>
    public void FastForwardShot() {
        strokeHandler.FastForwardThisStroke();
    }

}
