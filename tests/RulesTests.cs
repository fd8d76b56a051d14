/*
 * Drives the round scene through scripted input and direct calls on its singletons, then checks
 * hole scoring, surface colour matching, swing timing, wind and break readouts, pin bounces and
 * hole package checks. Each scene test begins with Game.Start, which brings up a scene and runs a
 * short script. Later steps use Game.Play to carry on from that state, so the calls in a test run
 * in order against one live round.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on, through the round scene as the start builds it.</summary>
public class RulesTests
{
    /// <summary>
    /// Finds the scene object by name and reads its TextMeshPro label, so assertions can check both
    /// the label's string and its colour.
    /// </summary>
    static TMPro.TextMeshProUGUI text(string name) => Game.Named(name).GetComponent<TMPro.TextMeshProUGUI>();

    [Fact]
    public void TheHoleResultComesFromStrokesAgainstTheCurrentPar()
    {
        Game.Start("round", "wait 0.02");
        // Strokes 1 to 4 run from hole in one to par, so the first hole is a par 4; eight and nine
        // strokes are both DISASTER, as is anything past triple bogey.
        var expected = new[] { GolfConstants.eHoleResult.HOLE_IN_ONE, GolfConstants.eHoleResult.EAGLE, GolfConstants.eHoleResult.BIRDIE,
            GolfConstants.eHoleResult.PAR, GolfConstants.eHoleResult.BOGEY, GolfConstants.eHoleResult.DOUBLE_BOGEY,
            GolfConstants.eHoleResult.TRIPLE_BOGEY, GolfConstants.eHoleResult.DISASTER, GolfConstants.eHoleResult.DISASTER };
        for (int strokes = 1; strokes <= 9; strokes++)
        {
            Assert.Equal(expected[strokes - 1], GolfGameManager.Instance.GetHoleResultType(strokes));
        }

        // Hole 3 is a par 5.
        Game.Play("call GameUI.ContinueGame\ncall GameUI.ContinueGame");
        // Two continues move play to hole 3, where 2 strokes are three under par and 5 strokes are
        // level.
        Assert.Equal(GolfConstants.eHoleResult.ALBATROSS, GolfGameManager.Instance.GetHoleResultType(2));
        Assert.Equal(GolfConstants.eHoleResult.PAR, GolfGameManager.Instance.GetHoleResultType(5));
    }

    [Fact]
    public void TheScorecardTotalCountsAgainstTheParOfTheHolesPlayed()
    {
        Game.Start("round", "wait 0.02");
        GolfGameManager.Instance.EndCurrentHole(5);
        // Hole 1 is par 4, so 5 strokes read 5(+1), and the total turns red when it is over par.
        Assert.Equal("5(+1)", text("totalScoreText").text);
        Assert.Equal(Color.red, text("totalScoreText").color);

        Game.Play("call GameUI.ContinueGame");
        GolfGameManager.Instance.EndCurrentHole(2);
        // Two strokes on hole 2 bring the total to 7 against a combined par of 7, which makes hole
        // 2 a par 3; a level total shows in black.
        Assert.Equal("7(0)", text("totalScoreText").text);
        Assert.Equal(Color.black, text("totalScoreText").color);

        Game.Play("call GameUI.ContinueGame");
        GolfGameManager.Instance.EndCurrentHole(4);
        // Hole 3 adds a par of 5, so 11 strokes against 12 reads -1 in green.
        Assert.Equal("11(-1)", text("totalScoreText").text);
        Assert.Equal(Color.green, text("totalScoreText").color);
        // Slot 4 belongs to a hole not yet reached, so it stays blank.
        Assert.Equal("", text("holeScoreTexts[4]").text);
    }

    [Fact]
    public void EachPixelMatchesTheSurfaceOfTheNearestColour()
    {
        // Each listed surface colour must map back to its own index, which ties the order of
        // GolfSurfaces to the order of the enum.
        for (int i = 0; i < GolfConstants.GolfSurfaces.Length; i++)
        {
            Assert.Equal((GolfConstants.eGolfSurface)i, GolfUtilities.FindClosestSurfaceMatch(GolfConstants.GolfSurfaces[i].SurfaceColor));
        }
        // A colour that matches no entry exactly goes to whichever listed colour lies nearest.
        Assert.Equal(GolfConstants.eGolfSurface.FAIRWAY, GolfUtilities.FindClosestSurfaceMatch(new Color(0.38f, 0.79f, 0.46f)));
        Assert.Equal(GolfConstants.eGolfSurface.DEEP_ROUGH, GolfUtilities.FindClosestSurfaceMatch(new Color(0.05f, 0.3f, 0.05f)));
        Assert.Equal(GolfConstants.eGolfSurface.OUT_OF_BOUNDS, GolfUtilities.FindClosestSurfaceMatch(new Color(0.95f, 0.95f, 0.9f)));
    }

    [Theory]
    [InlineData(72, 0, true, 0f)]
    [InlineData(64, 0, false, 0f)]
    [InlineData(74, 3, true, 1f)]
    [InlineData(74, -3, true, -1f)]
    public void PowerNearFullSnapsAndAnOffCentreClickPullsTheShot(int powerFrames, int lateFrames, bool perfectPower, float side)
    {
        // The second timing wait is the first one plus lateFrames, so 0 stops the swing centred, a
        // positive value stops it late and a negative value stops it early. A 72-frame power wait
        // reaches the perfect-power snap, while 64 falls short.
        string output = Game.Start("round", "click\nkey Space\nkey Space\n" + Game.Wait(powerFrames - 1) + "key Space\n" + Game.Wait(powerFrames + lateFrames - 1) + "key Space\nwait 8");

        Assert.Equal(perfectPower, output.Contains("perfect power bonus"));
        // x is measured from -400, where a straight shot comes to rest; a centred shot must land
        // there exactly, while for a pulled shot only the sign is checked.
        float x = Game.Find<SimpleBall>().transform.position.x + 400f;
        Assert.Equal(side, side == 0f ? x : System.Math.Sign(x), 3);
    }

    [Fact]
    public void WindAndBreakReadoutsFollowTheirThresholds()
    {
        Game.Start("round", "wait 0.02");
        GameUI ui = Game.Find<GameUI>();
        // A speed below MIN_WIND_SPEED still prints in m/s, while MIN_WIND_SPEED itself reads
        // Calm.
        ui.RefreshWindData(Vector3.forward, 0.001f);
        Assert.Equal("0.00 m/s", text("windSpeedText").text);
        ui.RefreshWindData(Vector3.forward, GolfConstants.MIN_WIND_SPEED);
        Assert.Equal("Calm", text("windSpeedText").text);

        // Each intensity falls in a different band of the break scale, from Flat up to Heavy.
        foreach ((float intensity, string label) in new[] { (0.05f, "Flat"), (0.3f, "Light"), (0.8f, "Medium"), (1.2f, "Heavy") })
        {
            ui.RefreshGreenBreakData(Vector3.right, intensity);
            Assert.Equal(label, text("breakIntensityText").text);
        }
        Assert.True(Game.Named("greenBreakDirectionIndicator").activeSelf);
    }

    [Fact]
    public void TheBallBouncesOffThePinOnlyWhenTheyTouch()
    {
        Game.Start("round", "wait 0.02");
        SimpleBall ball = Game.Find<SimpleBall>();
        Vector3 pin = Game.Find<Pin>().transform.position;

        // At half a metre the ball is clear of the pin, so its position is left alone.
        ball.transform.position = pin + new Vector3(0.5f, 0f, 0f);
        ball.BounceOffOfPin(pin);
        Assert.Equal(pin.x + 0.5f, ball.transform.position.x, 4);

        // A touching ball is pushed clear of the pin, not onto it.
        ball.transform.position = pin + new Vector3(0f, 0f, 0.1f);
        ball.BounceOffOfPin(pin);
        // The ball ends exactly the sum of the two radii from the pin centre, along the line
        // between them, which here is the z axis.
        Assert.Equal(pin.z + GolfConstants.BALL_RADIUS_IN_METERS + GolfConstants.PIN_RADIUS_IN_METERS, ball.transform.position.z, 4);
        // The speed after the bounce is the minimum pin-bounce speed times the bounce factor,
        // times root two.
        Assert.Equal(GolfConstants.MIN_VELOCITY_FOR_PIN_BOUNCE * GolfConstants.PIN_VELOCITY_BOUNCE_FACTOR * Mathf.Sqrt(2f), ball.DebugGetRawVectorMagnitude(), 3);
    }

    [Fact]
    public void APackageChecksItsBeautyImageNameAndLoadsThatImage()
    {
        // An empty beauty image name passes with no errors, while a name like a.p is reported as
        // not valid.
        Assert.Equal("", new GolfHoleDataPackage("course.png", "", 1, 4, Vector3.zero, Vector3.zero, new Vector3[5]).Errors);
        Assert.Contains("'a.p', which is not valid", new GolfHoleDataPackage("course.png", "a.p", 1, 4, Vector3.zero, Vector3.zero, new Vector3[5]).Errors);

        var package = new GolfHoleDataPackage("course.png", "course.png", 1, 4, Vector3.zero, Vector3.zero, new Vector3[5]);
        Assert.Equal("", package.Errors);
        // A valid name loads that image, here 1000 pixels wide.
        Assert.Equal(1000, package.GetHoleBeautyLayerImage().width);
    }
}
