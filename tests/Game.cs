using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The scenes share the engine's static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs a scene as the start does, on typed lines, and gives back what it printed.</summary>
public static class Game
{
    public static string Start(string scene, string input, int exitCode = 0)
    {
        // Each run starts as a new player would, with the round options at their defaults.
        if (GameOptions.Instance)
        {
            Object.Destroy(GameOptions.Instance.gameObject);
        }
        UnityEngine.Random.InitState(1);
        return capture(input, () => Program.Run(scene), exitCode);
    }

    /// <summary>Goes on with more lines on the scene already running.</summary>
    public static string Play(string input, int exitCode = 0) => capture(input, Program.Play, exitCode);

    static string capture(string input, Func<int> run, int exitCode)
    {
        TextWriter oldOut = Console.Out;
        TextReader oldIn = Console.In;
        var output = new StringWriter();
        Console.SetOut(output);
        Console.SetIn(new StringReader(input));
        try
        {
            Assert.Equal(exitCode, run());
        }
        finally
        {
            Console.SetOut(oldOut);
            Console.SetIn(oldIn);
        }
        return output.ToString();
    }

    public static T Find<T>() where T : Object => Object.FindObjectsOfType<T>().FirstOrDefault();

    public static GameObject Named(string name) => Player.Objects.First(o => o.name == name);

    public static float FlatDistance(Vector3 a, Vector3 b) => GolfUtilities.GetFlatVectorDistance(a, b);

    /// <summary>A swing of the regular meter: the power click after the given frames of
    /// backswing, and the accuracy click after as many frames back, which is dead centre.</summary>
    public static string Swing(int frames) =>
        "key Space\nkey Space\n" + Wait(frames - 1) + "key Space\n" + Wait(frames - 1) + "key Space\n";

    public const int FullPowerFrames = 74;

    /// <summary>A putt: the one click of the putting meter after the given frames.</summary>
    public static string Putt(int frames) => "key Space\nkey Space\n" + Wait(frames - 1) + "key Space\n";

    public static string Wait(int frames) => FormattableString.Invariant($"wait {frames * (decimal)Player.FrameSeconds}\n");

    /// <summary>Plays the current hole to the cup as a steady player would: each shot's power
    /// is judged from the distance left, every swing is centred.</summary>
    public static string PlayHole()
    {
        string output = Play("click\nwait 0.1\n");
        var strokes = Find<StrokeHandler>();
        for (int shot = 0; shot < 15 && !Named("scorecardDialog").activeSelf; shot++)
        {
            float distance = FlatDistance(Find<SimpleBall>().transform.position, Find<Pin>().transform.position);
            if (strokes.GetCurrentClubType() == Club.eClubType.PUTTER)
            {
                float power = Math.Min(1f, (12.5f + 1.5f * distance) / GolfConstants.Clubs[GolfConstants.CLUB_COUNT - 1].ClubPower);
                output += Play(Putt((int)Math.Round(power * 0.86f / 0.007f)) + "wait 10\n");
            }
            else
            {
                float power = Math.Min(1f, (float)Math.Sqrt(distance / (strokes.GetCurrentClubYardDistance() * GolfConstants.YARDS_TO_METERS)));
                output += Play(Swing(Math.Max(2, (int)Math.Round(power * FullPowerFrames))) + "wait 10\n");
            }
        }
        return output;
    }
}
