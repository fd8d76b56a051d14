/*
 * Plays the round scene from typed input and checks what it prints and the state it leaves. The
 * checks cover setup, the flyover, aiming, club choice, ball flight, whiffs, hazards, effects,
 * holing out, the whole front nine, pausing, fast forward, options, wind and the ball's shadow.
 * Every test begins with Game.Start, which clears the round options and seeds the random generator
 * with 1, so printed distances and scores repeat from run to run. Game.Play then continues in the
 * same scene, and swings and putts are timed in frames through Game.Swing and Game.Putt.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class RoundTests
{
    /// <summary>
    /// Used twice: the aiming target starts this far out, and a perfect drive first lands here.
    /// </summary>
    const float DriverFirstBounceMeters = 225f * GolfConstants.YARDS_TO_METERS;

    /// <summary>
    /// Presses the next-club button once per club, starting from the driver; the tests use this to
    /// reach the putting meter.
    /// </summary>
    static readonly string selectPutter = string.Concat(Enumerable.Repeat("call GameUI.SelectNextClub\n", GolfConstants.CLUB_COUNT));

    [Fact]
    public void StartingARoundReadsTheNineHolesAndSetsUpHoleOne()
    {
        // One short step is enough for setup to print the scorecard and hole one's texts, each
        // line led by the object's name in brackets.
        string output = Game.Start("round", "wait 0.02");

        Assert.Contains("[teeDistanceTexts[1]] 330", output);
        Assert.Contains("[holeParTexts[9]] 4", output);
        Assert.Contains("[totalParText] 36", output);
        Assert.Contains("[holeNumberText] Hole 1", output);
        Assert.Contains("[holeParText] Par 4", output);
        Assert.Contains("[windSpeedText] Calm", output);
        Assert.Contains("[breakIntensityText] Flat", output);
        Assert.Contains("[ballLieText] (Fairway)", output);
        Assert.NotNull(Game.Named("HoleImagePhysicsLayer").GetComponent<MeshRenderer>().material.mainTexture);
        Assert.False(Game.Named("HoleImageBeautyLayer").activeSelf);
        // Compared as strings, so positions match at the two decimals they print with.
        Assert.Equal(new Vector3(-400f, 0.03f, -110f).ToString(), Game.Find<Pin>().transform.position.ToString());
    }

    [Fact]
    public void TheFlyoverEndsInAimingOrIsSkippedByAClick()
    {
        // The camera flies along the ground however it is turned.
        Game.Start("round", "wait 0.02");
        // Turning the camera mid-flight must not stall the flyover: aiming has not started after
        // two seconds but has after six.
        Game.Find<CameraMover>().transform.rotation = Quaternion.Euler(60f, 90f, 0f);
        Game.Play("wait 2");
        Assert.False(Game.Named("ShotTarget").activeSelf);
        Game.Play("wait 4");
        Assert.True(Game.Named("ShotTarget").activeSelf);

        Game.Start("round", "click");
        Assert.True(Game.Named("ShotTarget").activeSelf);
    }

    [Fact]
    public void AimingTurnsTheTargetFasterTheLongerTheKeyIsHeld()
    {
        Game.Start("round", "click");
        Vector3 ball = Game.Find<SimpleBall>().transform.position;
        Vector3 target = Game.Find<ShotTarget>().transform.position;
        // The target starts straight ahead of the ball, with the same x, at the driver's
        // first-bounce distance.
        Assert.Equal(DriverFirstBounceMeters, Game.FlatDistance(ball, target), 1);
        Assert.Equal(ball.x, target.x, 2);

        // 2 s at 20 degrees a second, then faster: well past the 64 degrees of a steady turn.
        Game.Play("hold RightArrow 3.2");
        Vector3 turned = Game.Find<ShotTarget>().transform.position;
        Assert.True(Vector3.Angle(target - ball, turned - ball) > 100f);

        // A second hold straight after the first turns on its own, as does the aim button.
        Game.Play("hold LeftArrow 1");
        Vector3 back = Game.Find<ShotTarget>().transform.position;
        // The speed-up starts over with each hold, so one second turns the steady 20 degrees.
        Assert.Equal(20f, Vector3.Angle(turned - ball, back - ball), 0);
        // The wait after StopAimingShotLeft checks that the turn ends when the button is released.
        Game.Play("call GameUI.StartAimingShotLeft\nwait 1\ncall GameUI.StopAimingShotLeft\nwait 1");
        Assert.Equal(20f, Vector3.Angle(back - ball, Game.Find<ShotTarget>().transform.position - ball), 0);
    }

    [Fact]
    public void ClubsChangeByButtonAndAreChosenByLieAndDistance()
    {
        string output = Game.Start("round", "click\ncall GameUI.SelectNextClub");
        Assert.Contains("[clubNameText] 3 Wood", output);
        Assert.Contains("[clubDistanceText] 233 yds.", output);
        output = Game.Play("call GameUI.SelectPreviousClub\ncall GameUI.SelectPreviousClub");
        Assert.Contains("[clubIconImage] clubIconDriver", output);

        // 90 m left after the drive: the pitching wedge; on the green, the putter.
        output = Game.Play(Game.Swing(Game.FullPowerFrames) + "wait 8\n" + Game.Swing(Game.FullPowerFrames) + "wait 8");
        // After two full swings, the club changes picked by lie and distance appear in the printed
        // output.
        Assert.Contains("[clubNameText] Pitching Wedge", output);
        Assert.Contains("[clubNameText] Putter", output);
        Assert.Contains("[StrokeMeterPutting] shown", output);

        // In driver-and-putter-only mode the wedge is never offered, and the driver stays after
        // the drive.
        output = Game.Start("round", "call GameOptions.SetGameDifficultyOptions NORMAL 0 0 false NONE 0 0 false NONE DRIVER_PUTTER_ONLY\nclick\n" + Game.Swing(Game.FullPowerFrames) + "wait 8");
        Assert.DoesNotContain("Pitching Wedge", output);
        Assert.Equal(Club.eClubType.DRIVER, Game.Find<StrokeHandler>().GetCurrentClubType());

        // A putt that rests off the green gives the driver back.
        Game.Play(selectPutter + Game.Putt(50) + "wait 8");
        // A 50-frame putt that stops off the green hands the driver back.
        Assert.Equal(Club.eClubType.DRIVER, Game.Find<StrokeHandler>().GetCurrentClubType());
    }

    [Fact]
    public void APerfectDriveFliesToItsFirstBounceAndRestsAtItsYardage()
    {
        // FullPowerFrames earns the perfect power bonus, and exactly one tee and one divot appear.
        string output = Game.Start("round", "click\n" + Game.Swing(Game.FullPowerFrames));
        Assert.Contains("perfect power bonus", output);
        Assert.Contains("(sound) sfx_GenericShot", output);
        Assert.Single(Object.FindObjectsOfType<TeeOffTee>());
        Assert.Single(Object.FindObjectsOfType<DivotMark>());

        SimpleBall ball = Game.Find<SimpleBall>();
        var tee = new Vector3(-400f, GolfConstants.BALL_FLOOR, -440f);
        // Steps 0.02 s at a time until the ball is down at floor height and at least 1 m from the
        // tee. The distance condition keeps the loop going while the ball has not yet left the
        // tee. The 500-step cap limits play to 10 s.
        for (int frame = 0; frame < 500 && (ball.GetBallAltitude() > GolfConstants.BALL_FLOOR || Game.FlatDistance(ball.transform.position, tee) < 1f); frame++)
        {
            Game.Play("wait 0.02");
        }
        Assert.Equal(DriverFirstBounceMeters, Game.FlatDistance(ball.transform.position, tee), 1.0);

        output = Game.Play("wait 8");
        // Once the ball is at rest, the shot measures 263 yards: 38 past the 225-yard first
        // bounce.
        Assert.Equal(263f * GolfConstants.YARDS_TO_METERS, ball.PreviousShotDistanceInMeters, 1.0);
        Assert.Contains("[shotResultImage] shotResultFairway", output);
        Assert.Contains("[pinDistanceText] Current Distance to Pin: 89.4 yds.", output);
        Assert.Contains("[strokeCountText] Strokes: 1", output);
    }

    [Fact]
    public void AWildBackswingSpeedsTheReturnAndPassingTheEndWhiffs()
    {
        // The two presses start the backswing. With no power click within 3 s, the meter runs wild
        // and passes its end, which whiffs.
        string output = Game.Start("round", "click\nkey Space\nkey Space\nwait 3");
        Assert.Contains("(sound) sfx_WildBackswing", output);
        Assert.Contains("[WildBackSwingClickMarker] shown", output);
        Assert.Contains("(sound) sfx_WhiffedShot", output);
        Assert.False(Game.Named("ShotLine").activeSelf);

        // A whiff still counts its stroke, on the regular meter and on the putting meter.
        Game.Play("wait 12");
        // The whiff still counts as a stroke.
        Assert.Equal("Strokes: 1", Game.Named("strokeCountText").GetComponent<TMPro.TextMeshProUGUI>().text);
        output = Game.Start("round", "click\n" + selectPutter + "key Space\nkey Space\nwait 10");
        Assert.Contains("(sound) sfx_WhiffedShot", output);
        Assert.Equal("Strokes: 1", Game.Named("strokeCountText").GetComponent<TMPro.TextMeshProUGUI>().text);
    }

    [Theory]
    [InlineData(0.7f, "shotResultWater")]
    [InlineData(1.3f, "shotResultOutOfBounds")]
    public void AHazardCostsAStrokeAndPutsTheBallBack(float aimLeftSeconds, string resultArt)
    {
        // At the steady 20 degrees a second, 0.7 s of left aim turns the drive 14 degrees into
        // water, and 1.3 s turns it 26 degrees out of bounds.
        string output = Game.Start("round", "click\nhold LeftArrow " + aimLeftSeconds + "\n" + Game.Swing(Game.FullPowerFrames) + "wait 8");

        Assert.Contains("[shotResultImage] " + resultArt, output);
        Assert.Contains("[announcerIconShotResultImageJake] jakeIconSurprised", output);
        // Two strokes: the drive plus its penalty, with the ball put back on the tee.
        Assert.Contains("[strokeCountText] Strokes: 2", output);
        Assert.Equal("(-400.00, 0.10, -440.00)", Game.Find<SimpleBall>().transform.position.ToString());
        // The distance is the ball's, back on the tee, not the hazard's.
        Assert.Equal("Current Distance to Pin: 330.0 yds.", Game.Named("pinDistanceText").GetComponent<TMPro.TextMeshProUGUI>().text);
    }

    [Fact]
    public void TheWaterSplashAndSandPoofRemoveThemselvesOnTheirAnimationEvents()
    {
        string output = Game.Start("round", "click\nhold LeftArrow 0.7\n" + Game.Swing(Game.FullPowerFrames) + "wait 4");
        Assert.Contains("(sound) splashSound", output);
        // The splash stays until its animation event runs, which is called here by hand.
        Game.Play("call WaterSplash.FinishEffect");
        Assert.Empty(Object.FindObjectsOfType<WaterSplash>());

        // The sand poof prefab is read from SimpleBall's private field by reflection, so a poof
        // can be spawned without a shot into sand.
        var prefab = (GameObject)typeof(SimpleBall).GetField("sandPoofEffectPrefab", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Game.Find<SimpleBall>());
        Object.Instantiate(prefab);
        Game.Play("call AnimationEventHelper.CallOtherEvent");
        Assert.Empty(Object.FindObjectsOfType<SandPoof>());
    }

    [Fact]
    public void HoleOneIsPlayedToTheCupAndTheNextHoleStartsClean()
    {
        // The example script is read from the host project, relative to the test's working folder.
        // Removing its continue step leaves the scorecard open after hole one.
        string output = Game.Start("round", File.ReadAllText("../../../../host/examples/round.txt").Replace("call GameUI.ContinueGame\nwait 1\n", ""));

        Assert.Contains("actual collision occurred", output);
        Assert.Contains("(sound) sfx_PinStrike", output);
        Assert.Contains("(sound) sfx_BallIntoHole", output);
        Assert.Contains("[holeResultImage] holeResultBirdie", output);
        Assert.False(Game.Named("holeResultChipInTokenImage").activeSelf);
        Assert.Contains("[holeScoreTexts[1]] 3", output);
        // Three strokes on a par four: the total prints 3 with -1 in brackets and turns green.
        Assert.Contains("[totalScoreText] 3(-1)", output);
        Assert.Equal(Color.green, Game.Named("totalScoreText").GetComponent<TMPro.TextMeshProUGUI>().color);
        Assert.True(Game.Named("continueGameButton").activeSelf);

        // Continuing hides the scorecard, sets up hole 2 and removes hole one's tee and divot.
        output = Game.Play("call GameUI.ContinueGame\nwait 0.1");
        Assert.Contains("[scorecardDialog] hidden", output);
        Assert.Contains("[holeNumberText] Hole 2", output);
        Assert.Contains("[holeParText] Par 3", output);
        Assert.Empty(Object.FindObjectsOfType<TeeOffTee>());
        Assert.Empty(Object.FindObjectsOfType<DivotMark>());
    }

    [Fact]
    public void TheFrontNineEndsOnTheFinalScorecardWithItsScreenshot()
    {
        Game.Start("round", "wait 0.02");
        string output = "";
        for (int hole = 1; hole <= 9; hole++)
        {
            output += Game.PlayHole();
            // PlayHole stops after 15 shots, so a hidden scorecard here means the hole was never
            // finished.
            Assert.True(Game.Named("scorecardDialog").activeSelf, "hole " + hole + " was not holed out");
            if (hole < 9)
            {
                // Only between holes; after the ninth the scorecard stays up as the final one.
                Game.Play("call GameUI.ContinueGame");
            }
        }
        Assert.All(Enumerable.Range(1, 9), i => Assert.NotEqual("", Game.Named("holeScoreTexts[" + i + "]").GetComponent<TMPro.TextMeshProUGUI>().text));
        // Easy is the default difficulty that Game.Start restores.
        Assert.Contains("[difficultySummaryText] Difficulty: Easy", output);
        Assert.True(Game.Named("endRoundButton").activeSelf);
        Assert.False(Game.Named("continueGameButton").activeSelf);

        output = Game.Play("call GameUI.SaveScoreScreenshot");
        // The file name is the first text between apostrophes in the output, and the save-location
        // line must name the same file.
        string file = output.Split('\'')[1];
        Assert.Contains("[screenshotSaveLocationText] Score '" + file + "' has been saved.", output);
        Assert.True(File.Exists(file));
        File.Delete(file);
        Assert.False(Game.Named("saveScreenshotButton").activeSelf);

        Assert.Contains("scene 'MainMenu' is not part of this code", Game.Play("call GameUI.EndRound\nwait 1"));
    }

    [Fact]
    public void PausingStopsTheBallAndRetiringLeavesTheRound()
    {
        // Paused 0.5 s into the drive's flight.
        Game.Start("round", "click\n" + Game.Swing(Game.FullPowerFrames) + "wait 0.5\nkey Escape\ncall GameUI.PauseGame");
        Vector3 paused = Game.Find<SimpleBall>().transform.position;
        Assert.True(GolfGameManager.Instance.GamePaused);
        Assert.True(Game.Named("resumeGameButton").activeSelf);
        Game.Play("wait 1");
        // The ball has not moved during a second of paused time.
        Assert.Equal(paused, Game.Find<SimpleBall>().transform.position);

        // A second Escape unpauses with its sound, and the ball moves again.
        string output = Game.Play("key Escape\nwait 0.1");
        Assert.Contains("(sound) sfx_UnPauseGame", output);
        Assert.NotEqual(paused, Game.Find<SimpleBall>().transform.position);

        // Denying hides the retire dialog but leaves the game paused; confirming unpauses it and
        // asks for the main menu.
        output = Game.Play("call GameUI.PauseGame\ncall GameUI.AskRetire\ncall GameUI.DenyRetire\nwait 0.1");
        Assert.Contains("[confirmRetireDialog] hidden", output);
        Assert.True(GolfGameManager.Instance.GamePaused);
        output = Game.Play("call GameUI.AskRetire\ncall GameUI.ConfirmRetire\nwait 1");
        Assert.False(GolfGameManager.Instance.GamePaused);
        Assert.Contains("scene 'MainMenu' is not part of this code", output);
    }

    [Fact]
    public void FastForwardLastsUntilTheBallStops()
    {
        // The time scale stays at the fast-forward value while the ball moves, and is back to 1
        // once it stops within 3 s.
        Game.Start("round", "click\n" + Game.Swing(Game.FullPowerFrames) + "call GameUI.FastForwardShot\nwait 0.2");
        Assert.Equal(GolfConstants.FAST_FORWARD_TIME_SCALE, Time.timeScale);
        Game.Play("wait 3");
        Assert.False(Game.Find<SimpleBall>().BallIsMoving);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheHowToPlayScreenOpensFromItsButton()
    {
        Assert.Contains("[howToPlayPanel] shown", Game.Start("round", "call GameUI.ShowHowToPlayScreen"));
    }

    [Fact]
    public void RoundOptionsSetTheWindBreakAndSummary()
    {
        // Custom options with a fixed 3 m/s wind and heavy green break, each echoed in the
        // difficulty summary.
        string output = Game.Start("round", "call GameOptions.SetGameDifficultyOptions CUSTOM 3 3 true LIGHT 1.2 1.2 false HEAVY DRIVER_PUTTER_ONLY\nwait 1");

        Assert.Contains("[windSpeedText] 3.00 m/s", output);
        Assert.Contains("[breakIntensityText] Heavy", output);
        Assert.Equal("Difficulty: Custom\nMax Winds: Light (up to 3 m/s)\nRandomized Wind: YES\nMax Green Break: Heavy\nRandomized Green Break: NO\nClub Selection Mode: Driver and Putter Only\n",
            GameOptions.Instance.GetGameDifficultyString());
    }

    [Fact]
    public void WindParticlesDriftAndTheFlagWavesWithTheWind()
    {
        Game.Start("round", "call GameOptions.SetGameDifficultyOptions CUSTOM 3 3 false LIGHT 0 0 false NONE AUTO_SELECT_ALL_CLUBS\nwait 0.02");
        Game.Play("wait 1");
        WindParticle[] particles = Object.FindObjectsOfType<WindParticle>();
        Vector3[] before = particles.Select(p => p.transform.position).ToArray();
        Game.Play("wait 0.02");
        Vector3 camera = Camera.main.transform.position;
        Assert.Equal(8, particles.Length);
        // Each drifts three units a step with the wind, or wraps back near the camera.
        Assert.True(particles.Count(p => Game.FlatDistance(p.transform.position, camera) < 360f) == 8);
        Assert.True(particles.Where((p, i) => Mathf.Abs(Vector3.Distance(before[i], p.transform.position) - 3f) < 0.01f).Count() >= 4);
        // 0.1 + 0.3 × 2.4 comes to 0.82.
        Assert.Equal(0.1f + 0.3f * 2.4f, Game.Named("FlagVis").GetComponent<Animator>().speed, 3);
        Vector3 wind = GameOptions.Instance.GetWindDirection();
        // The flag's x scale takes the sign of the wind's x direction.
        Assert.Equal(wind.x > 0f, Game.Named("FlagVis").transform.localScale.x > 0f);
    }

    [Fact]
    public void TheBallShadowLagsBehindTheBallWithHeight()
    {
        Game.Start("round", "click\n" + Game.Swing(Game.FullPowerFrames) + "wait 0.5");
        Transform ball = Game.Find<SimpleBall>().transform;
        Transform shadow = Game.Find<BallShadow>().transform;
        // The lag grows linearly with height above the floor, reaching 50 at a height of 120;
        // halfway up, it is 25.
        float lag = (ball.position.y - GolfConstants.BALL_FLOOR) / (120f - GolfConstants.BALL_FLOOR) * 50f;
        Assert.True(lag > 1f);
        Assert.Equal(ball.position.z - lag, shadow.position.z, 2);
        // The shadow sits at half the floor height, behind the ball along z.
        Assert.Equal(GolfConstants.BALL_FLOOR / 2f, shadow.position.y, 3);
    }
}
