// The start: does the part of Unity's player that loads a scene and runs it, and no more. It
// builds the named scene, then runs frames on lines typed or piped in (see README.md).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length != 1 || !Scenes.Names.Contains(args[0]))
        {
            Console.WriteLine("usage: golf <" + string.Join("|", Scenes.Names) + "> < input");
            return 2;
        }
        return Run(args[0]);
    }

    /// <summary>Builds the scene and runs every line of standard input; a line the file browser
    /// asks for is read by the browser itself.</summary>
    public static int Run(string scene)
    {
        Player.Unload();
        Scenes.Build(scene);
        Player.Load();
        return Play();
    }

    /// <summary>Runs the lines of standard input on the scene already running.</summary>
    public static int Play()
    {
        int result = 0;
        string line;
        while ((line = Console.In.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line);
            try
            {
                if (!Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
                {
                    Console.WriteLine("unknown command: " + line);
                    return 1;
                }
            }
            catch (Exception e)
            {
                // As Unity's console logs an exception and the game goes on; the run then fails.
                Console.WriteLine("EXCEPTION: " + e.GetType().Name + ": " + e.Message);
                result = 1;
            }
            if (Player.RequestedScene != null)
            {
                Console.WriteLine("scene '" + Player.RequestedScene + "' is not part of this code; the run ends.");
                return result;
            }
        }
        return result;
    }

    static bool Run(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                return frames(float.Parse(words[1], CultureInfo.InvariantCulture));
            case "key":
                Input.PressKey(key(words[1]));
                frames(0f);
                Input.ReleaseKey(key(words[1]));
                return true;
            case "hold":
                Input.PressKey(key(words[1]));
                frames(float.Parse(words[2], CultureInfo.InvariantCulture));
                Input.ReleaseKey(key(words[1]));
                frames(0f);
                return true;
            case "mouse":
                Input.mousePosition = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0f);
                return true;
            case "click":
                Input.PressMouseButton(0);
                frames(0f);
                Input.ReleaseMouseButton(0);
                return true;
            case "over-panel":
                EventSystem.pointerOverPanel = words[1] == "on";
                return true;
            case "set":
                return set(words[1], string.Join(" ", words.Skip(2)));
            case "call":
                return call(words[1], words.Skip(2).ToArray());
            case "where":
                Transform t = Object.FindObjectsOfType<Transform>().FirstOrDefault(o => o.name == words[1]);
                Console.WriteLine(words[1] + " is at " + (t ? t.position.ToString() : "nowhere"));
                return true;
            default:
                return false;
        }
    }

    /// <summary>Runs frames for the given game seconds, at least one.</summary>
    static bool frames(float seconds)
    {
        int count = Math.Max(1, (int)Math.Round(seconds / Player.FrameSeconds));
        for (int i = 0; i < count && Player.RequestedScene == null; i++)
        {
            Player.Frame();
        }
        return true;
    }

    static KeyCode key(string name) => Enum.Parse<KeyCode>(name, true);

    /// <summary>Types into an input field or flips a toggle, found by its object's name.</summary>
    static bool set(string objectName, string value)
    {
        GameObject target = Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == objectName)?.gameObject;
        if (target?.GetComponent<Toggle>() is Toggle toggle)
        {
            toggle.isOn = value == "on" || value == "true";
            return true;
        }
        if (target?.GetComponent<InputField>() is InputField field)
        {
            field.text = value;
            return true;
        }
        return false;
    }

    /// <summary>Calls a public method the way a button or an animation event does.</summary>
    static bool call(string typeAndMethod, string[] args)
    {
        int dot = typeAndMethod.LastIndexOf('.');
        Type type = typeof(GolfConstants).Assembly.GetType(typeAndMethod.Substring(0, dot));
        MethodInfo method = type?.GetMethods().FirstOrDefault(m => m.Name == typeAndMethod.Substring(dot + 1) && m.GetParameters().Length == args.Length);
        if (method == null)
        {
            return false;
        }
        object target = method.IsStatic ? null : Object.FindObjectsOfType<Component>().FirstOrDefault(c => type.IsInstanceOfType(c));
        if (!method.IsStatic && target == null)
        {
            return false;
        }
        object[] values = method.GetParameters().Select((p, i) => p.ParameterType.IsEnum
            ? Enum.Parse(p.ParameterType, args[i], true)
            : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        try
        {
            method.Invoke(target, values);
        }
        catch (TargetInvocationException e)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        return true;
    }
}
