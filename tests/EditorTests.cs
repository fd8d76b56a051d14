/*
 * Exercises the hole editor scene by feeding typed commands to Game.Start and Game.Play, then
 * reading names, texts, positions and layer textures back from the scene. Each test instance
 * builds its own temporary course folder, copies the single course image into it and points
 * Application.dataPath there, so the editor loads and saves only inside that folder; Dispose
 * deletes it. Clicks and placement keys act at the pointer, which mouseAt sets from a ground point
 * as the editor camera sees it in its reset view.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The editor's tests save into a course folder of their own.</summary>
public class EditorTests : IDisposable
{
    /// <summary>
    /// The GUID keeps each test instance's folder apart from every other.
    /// </summary>
    readonly string assets = Path.Combine(Path.GetTempPath(), "golf-editor-" + Guid.NewGuid().ToString("N"));
    readonly string courseImage;

    public EditorTests()
    {
        // The image path is read before dataPath is redirected at the end of the constructor; in
        // the other order the copy would read from the empty temporary folder.
        string images = Application.dataPath + GolfConstants.GOLF_HOLE_IMAGES_PATH;
        courseImage = images + "course.png";
        Directory.CreateDirectory(assets + GolfConstants.GOLF_HOLE_IMAGES_PATH);
        // Gives saved hole files a course folder inside the temporary tree; the save test deletes
        // it again to force a failed write.
        Directory.CreateDirectory(assets + "/StreamingAssets" + GolfConstants.GOLF_COURSE_DATA_PATH);
        File.Copy(courseImage, assets + GolfConstants.GOLF_HOLE_IMAGES_PATH + "course.png");
        Application.dataPath = assets;
    }

    public void Dispose()
    {
        // Clears the redirect first, then deletes the whole tree, hole files included.
        Application.dataPath = null;
        Directory.Delete(assets, true);
    }

    /// <summary>
    /// For number 3 this ends in "hole_3" plus the extension, the name the load tests type as
    /// "hole_3.golfhole".
    /// </summary>
    string holeFile(int number) => Application.streamingAssetsPath + GolfConstants.GOLF_COURSE_DATA_PATH + "hole_" + number + GolfConstants.GOLF_HOLE_FILE_EXTENSION;

    /// <summary>The mouse line that points the editor's camera at a spot on the course.</summary>
    static string mouseAt(float x, float z)
    {
        // Half the visible ground height for a camera at 900 with a 60 degree field of view is 900
        // × tan 30°, about 519.6. The x term is shifted by the camera's reset x of -400 and
        // divided by the 16:9 half width (about 923.8). Each term is then scaled onto a 1920 by
        // 1080 screen, so (-400, 0) gives the centre (960, 540) and (100, 200) gives about
        // (1479.6, 747.9).
        float halfHeight = 900f * (float)Math.Tan(Math.PI / 6.0);
        return FormattableString.Invariant($"mouse {((x + 400f) / (halfHeight * 16f / 9f) + 1f) * 960f} {(z / halfHeight + 1f) * 540f}\n");
    }

    static string text(string name) => Game.Named(name).GetComponent<Text>().text;

    static Texture layerImage(string plane) => Game.Named(plane).GetComponent<MeshRenderer>().material.mainTexture;

    static string position(string name) => Game.Named(name).transform.position.ToString();

    /// <summary>
    /// A hole number and par that both pass the save checks.
    /// </summary>
    const string placeHole = "set holeNumberInputField 3\nset parInputField 5\n";

    [Fact]
    public void ANewHoleResetsLayersFieldsAndPositions()
    {
        // Par, a tee placed with T at the origin and the beauty toggle are changed first, so the
        // assertions show NewHole undoing each one.
        Game.Start("editor", "set parInputField 7\n" + mouseAt(0f, 0f) + "key T\nset beautyLayerVisToggle on\ncall HoleEditor.NewHole");

        Assert.Equal("4", text("parInputField"));
        Assert.Equal("1", text("holeNumberInputField"));
        Assert.Equal("physics layer: ''\nbeauty layer: ''", text("layerReadoutText"));
        Assert.Equal("(470.00, 0.01, 470.00)", position("Tee"));
        Assert.Equal("(470.00, 0.01, 470.00)", position("Pin"));
        Assert.Equal("(0.00, 0.06, 150.00)", position("Waypoint4"));
        Assert.False(Game.Named("HoleImageBeautyLayer").activeSelf);
        Assert.True(Game.Named("Waypoint1").activeSelf);
    }

    [Fact]
    public void LayerImagesLoadThroughTheFileBrowserAndAreNamedInTheReadout()
    {
        // The file browser takes its answer from the next typed line and lists files indented by
        // two spaces. Here it gets a full path; a bare name is accepted later.
        string output = Game.Start("editor", "call HoleEditor.NewHole\ncall HoleEditor.LoadPhysicsLayerTexture\n" + Application.dataPath + "/Resources/HoleImages/course.png");
        Assert.Contains("  course.png", output);
        Assert.Equal(1000, layerImage("HoleImagePhysicsLayer").width);
        Assert.Null(layerImage("HoleImageBeautyLayer"));

        Game.Play("call HoleEditor.LoadBeautyLayerTexture\ncourse.png");
        Assert.Equal("physics layer: 'course.png'\nbeauty layer: 'course.png'", text("layerReadoutText"));
        // Each layer gets its own texture object, even when both come from one file.
        Assert.NotSame(layerImage("HoleImagePhysicsLayer"), layerImage("HoleImageBeautyLayer"));

        // The blank line answers the browser with nothing, so the physics layer stays empty after
        // NewHole.
        Game.Play("call HoleEditor.NewHole\ncall HoleEditor.LoadPhysicsLayerTexture\n\n");
        Assert.Equal("physics layer: ''\nbeauty layer: ''", text("layerReadoutText"));
        Assert.Null(layerImage("HoleImagePhysicsLayer"));
        Assert.Null(layerImage("HoleImageBeautyLayer"));
    }

    [Fact]
    public void TeePinAndWaypointsArePlacedByClickOrKeyButNotThroughAPanel()
    {
        // While the pointer is over a panel, the click is ignored and the tee stays at the origin.
        Game.Start("editor", "over-panel on\n" + mouseAt(100f, 200f) + "click");
        Assert.Equal("(0.00, 0.00, 0.00)", position("Tee"));

        // This first click reuses the pointer set in the previous call, which persists between
        // Play calls.
        Game.Play("over-panel off\nclick\ncall HoleObjectPlacer.EnterPlacePinMode\n" + mouseAt(-50f, -300f) + "click");
        Assert.Equal("(100.00, 0.02, 200.00)", position("Tee"));
        Assert.Equal("(-50.00, 0.03, -300.00)", position("Pin"));

        // Waypoint mode 2 sends the click to Waypoint2. Alpha5 and P then place Waypoint5 and the
        // pin at the pointer.
        Game.Play("call HoleObjectPlacer.EnterPlaceWaypointMode 2\n" + mouseAt(10f, 20f) + "click\n" + mouseAt(30f, 40f) + "key Alpha5\n" + mouseAt(-200f, 0f) + "key P");
        Assert.Equal("(10.00, 0.06, 20.00)", position("Waypoint2"));
        Assert.Equal("(30.00, 0.06, 40.00)", position("Waypoint5"));
        Assert.Equal("(-200.00, 0.03, 0.00)", position("Pin"));
    }

    [Fact]
    public void SavingShowsEveryErrorTogetherAndWritesAGoodHole()
    {
        // An empty par, a hole number out of range and a missing physics layer are reported
        // together, in that order, before the closing line.
        Game.Start("editor", "set parInputField\nset holeNumberInputField 19\ncall HoleEditor.SaveHoleChanges");
        Assert.Equal("You need to enter a par for this hole.\nYou must enter a hole number between 1 and 18.\nYou must load a physics layer image!\nFix these errors and try saving again.", text("errorMessageText"));
        Assert.True(Game.Named("errorPanel").activeSelf);

        Game.Play("call HoleEditor.CloseErrorMessage\nset parInputField 100\nset holeNumberInputField 0\ncall HoleEditor.SaveHoleChanges");
        // Values out of range and non-numbers ("-") both give the range messages, not the
        // missing-value one.
        Assert.StartsWith("You must enter a par value between 1 and 99.\nYou must enter a hole number between 1 and 18.\n", text("errorMessageText"));
        Game.Play("call HoleEditor.CloseErrorMessage\nset parInputField -\nset holeNumberInputField -\ncall HoleEditor.SaveHoleChanges");
        Assert.StartsWith("You must enter a par value between 1 and 99.\nYou must enter a hole number between 1 and 18.\n", text("errorMessageText"));

        Game.Play("call HoleEditor.CloseErrorMessage\ncall HoleEditor.LoadPhysicsLayerTexture\ncourse.png\n" + placeHole + "call HoleEditor.SaveHole");
        Assert.False(Game.Named("errorPanel").activeSelf);
        Assert.True(File.Exists(holeFile(3)));

        // A save that can't be written says so.
        Directory.Delete(Path.GetDirectoryName(holeFile(3)), true);
        Game.Play("call HoleEditor.SaveHole");
        Assert.StartsWith("Failed to save game file 'hole_3.golfhole'.", text("errorMessageText"));
        Assert.True(Game.Named("errorPanel").activeSelf);
    }

    [Fact]
    public void ASavedHoleLoadsBackWithItsNumberParAndPositions()
    {
        // Tee, pin and Waypoint3 go to known spots before the save. NewHole clears them, so
        // LoadHole must bring each one back from the file.
        Game.Start("editor", "call HoleEditor.LoadPhysicsLayerTexture\ncourse.png\n" + placeHole + mouseAt(-100f, -400f) + "key T\n" + mouseAt(-100f, 300f) + "key P\n" + mouseAt(-90f, 100f) + "key Alpha3\ncall HoleEditor.SaveHoleChanges");

        string output = Game.Play("call HoleEditor.NewHole\ncall HoleEditor.LoadHole\nhole_3.golfhole");
        Assert.Contains("  hole_3.golfhole", output);
        Assert.Equal("3", text("holeNumberInputField"));
        Assert.Equal("5", text("parInputField"));
        Assert.Equal("(-100.00, 0.02, -400.00)", position("Tee"));
        Assert.Equal("(-100.00, 0.03, 300.00)", position("Pin"));
        Assert.Equal("(-90.00, 0.06, 100.00)", position("Waypoint3"));
        // Waypoint4 was never placed, so it loads at the origin rather than keeping the new-hole
        // default.
        Assert.Equal("(0.00, 0.00, 0.00)", position("Waypoint4"));
        Assert.NotNull(layerImage("HoleImagePhysicsLayer"));
    }

    [Fact]
    public void LoadingShowsAPackagesErrorsAndRefusesTypesFromElsewhere()
    {
        // Written directly with BinaryFormatter, bypassing the editor's save, with a beauty layer
        // name the load checks reject.
        var package = new GolfHoleDataPackage("course.png", "a.p", 2, 4, Vector3.zero, Vector3.one, new Vector3[5]);
        using (FileStream file = File.Create(holeFile(2)))
        {
            new BinaryFormatter().Serialize(file, package);
        }
        Game.Start("editor", "call HoleEditor.LoadHole\nhole_2.golfhole");
        Assert.True(Game.Named("errorPanel").activeSelf);
        Assert.EndsWith("encountered errors: This file's 'Beauty Layer Image' filename is 'a.p', which is not valid.\n", text("errorMessageText"));

        using (FileStream file = File.Create(holeFile(4)))
        {
            new BinaryFormatter().Serialize(file, new Version(1, 2));
        }
        // A file holding another type is refused while it is read. The exception is printed and
        // the run exits with 1, which Play is told to expect.
        string output = Game.Play("call HoleEditor.LoadHole\nhole_4.golfhole", 1);
        Assert.Contains("EXCEPTION: SerializationException: Unexpected type 'System.Version' in golf hole file.", output);
    }

    [Fact]
    public void TheViewZoomsNudgesResetsAndTogglesLayers()
    {
        // Starting from a field of view of 60, two zoom-ins and one zoom-out end at 50. Each nudge
        // moves the camera 50 units: +1 along x from -400, and -1 along z from 0.
        Game.Start("editor", "call HoleEditor.ZoomIn\ncall HoleEditor.ZoomIn\ncall HoleEditor.ZoomOut\ncall HoleEditor.NudgeCameraLeftRight 1\ncall HoleEditor.NudgeCameraUpDown -1");
        Assert.Equal(50f, Camera.main.fieldOfView);
        Assert.Equal("(-350.00, 900.00, -50.00)", Camera.main.transform.position.ToString());

        Game.Play("call HoleEditor.ResetCamera\nset beautyLayerVisToggle off\nset waypointVisToggle off");
        Assert.Equal(60f, Camera.main.fieldOfView);
        Assert.Equal("(-400.00, 900.00, 0.00)", Camera.main.transform.position.ToString());
        Assert.False(Game.Named("HoleImageBeautyLayer").activeSelf);
        Assert.False(Game.Named("Waypoint2").activeSelf);

        Game.Play("set beautyLayerVisToggle on\nset waypointVisToggle on");
        Assert.True(Game.Named("HoleImageBeautyLayer").activeSelf);
        Assert.True(Game.Named("Waypoint2").activeSelf);
    }
}
