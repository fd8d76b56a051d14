/*
 * Runs the tools scene with scripted mouse and key input and checks what its colour and texture
 * sampling tools print. Each input script goes to Game.Start or Game.Play, and the returned log is
 * searched for the labels the tools write. Two tests reuse the shared point list, swapping its
 * CLICK placeholder for the action each tool listens for.
 */
using UnityEngine.UI;
using Xunit;

public class ToolsTests
{
    // Screen points over the course image's fairway, rough, green, bunker, water and deep rough.
    const string overEachSurface = "mouse 100 200\nCLICK\nmouse 30 200\nCLICK\nmouse 100 390\nCLICK\nmouse 130 390\nCLICK\nmouse 50 260\nCLICK\nmouse 73 200\nCLICK\n";

    [Fact]
    public void ColorDistanceNamesTheClosestSurfaceUnderTheMouse()
    {
        // ColorDistance samples on key C, then RunTests prints its own distance checks; red to
        // green is the square root of 2 in RGB space.
        string output = Game.Start("tools", overEachSurface.Replace("CLICK", "key C") + "call ColorDistance.RunTests");
        foreach (string surface in new[] { "Fairway", "Rough", "Green", "Bunker", "Water", "Deep Rough" })
        {
            Assert.Contains("[ColorDistance.debugText] " + surface + "\n", output);
        }
        Assert.Contains("[ColorDistance.matchedColorText] colour RGBA(0.031, 0.318, 0.000, 1.000)", output);
        Assert.Contains("Red to Green = 1.4142135", output);
    }

    [Fact]
    public void TextureSamplerNamesFairwayRoughOrOutOfBoundsByExactColour()
    {
        string output = Game.Start("tools", "mouse 100 200\nclick");
        // courseTextureOutput is private, so reflection reads the texture held after the first
        // click.
        var readback = typeof(TextureSampler).GetField("courseTextureOutput", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        var firstTexture = (UnityEngine.Texture2D)readback.GetValue(Game.Find<TextureSampler>());
        output += Game.Play("mouse 30 200\nclick\nmouse 100 390\nclick");
        // Each click releases the texture the click before it read back.
        Assert.False(firstTexture);
        Assert.Contains("hex=5FCD79\n[TextureSampler.debugText] FAIRWAY", output);
        Assert.Contains("hex=367D47\n[TextureSampler.debugText] ROUGH", output);
        // Only exact colours match, so the colour 86FF54 under the green point is named out of
        // bounds.
        Assert.Contains("hex=86FF54\n[TextureSampler.debugText] OUT OF BOUNDS", output);
    }

    [Fact]
    public void UVSamplerNamesTheSurfaceUnderTheMouse()
    {
        string output = Game.Start("tools", overEachSurface.Replace("CLICK", "click"));
        foreach (string surface in new[] { "FAIRWAY", "ROUGH", "GREEN", "BUNKER", "WATER" })
        {
            Assert.Contains("[UVSampler.debugText] " + surface + "\n", output);
        }
        // The sixth point, which ColorDistance names Deep Rough, leaves UVSampler showing OUT OF
        // BOUNDS.
        Assert.Equal("OUT OF BOUNDS", Game.Named("UVSampler.debugText").GetComponent<Text>().text);
    }

    [Fact]
    public void SpaceplaysTheSpeaker()
    {
        // Space alone logs the speaker test clip as played.
        Assert.Contains("(sound) speakerTestClip", Game.Start("tools", "key Space"));
    }
}
