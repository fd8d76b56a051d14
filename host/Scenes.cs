// The start: builds each scene as its scene file would hold it; objects and children are named as
// the scripts look them up, and serialized fields are wired as the scene would wire them.
using System;
using System.Linq;
using System.Reflection;
using Galtefen.Utilities;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Program.Main checks its argument against Names before Build is called, and Player.Load runs the
/// objects afterwards, so the order objects are made and given components here is the order the
/// scene holds them in.
/// </summary>
public static class Scenes
{
    public static readonly string[] Names = { "round", "editor", "tools" };

    public const string CourseImage = "HoleImages/course";

    public static void Build(string scene)
    {
        // A name with no case here falls through and leaves the scene empty, so a name added to
        // Names needs a case too.
        switch (scene)
        {
            case "round": buildRound(); break;
            case "editor": buildEditor(); break;
            case "tools": buildTools(); break;
        }
    }

    static void buildRound()
    {
        // First in the scene, so its Start sets up hole 1 before StrokeHandler's Start plays it.
        GolfGameManager manager = make("GolfGameManager", null).AddComponent<GolfGameManager>();
        // Made after the manager and before every other object, so the manager stays first in the
        // scene.
        make("GameOptions", null).AddComponent<GameOptions>();

        GameObject holeObject = make("Hole", null);
        Hole hole = holeObject.AddComponent<Hole>();
        // Only the physics layer gets a collider; the beauty layer is an image alone.
        GameObject physicsLayer = layer("HoleImagePhysicsLayer", holeObject.transform);
        physicsLayer.AddComponent<MeshCollider>();
        layer("HoleImageBeautyLayer", holeObject.transform);
        Tee tee = make("Tee", holeObject.transform).AddComponent<Tee>();
        Pin pin = pinObject(holeObject.transform);
        make("FlyoverHelper", holeObject.transform).AddComponent<FlyoverHelper>();

        // The AudioSource is given at creation and BallVis is made before SimpleBall is added, so
        // both are already there when the component arrives.
        GameObject ballObject = make("Ball", null, typeof(AudioSource));
        make("BallVis", ballObject.transform);
        SimpleBall ball = ballObject.AddComponent<SimpleBall>();
        // Keys are 0 → 0.1, 0.25 → 0.3 and 1 → 0.5, so the curve climbs fastest over its first
        // quarter.
        wire(ball, "WindEffectAltitude", new AnimationCurve(new Keyframe(0f, 0.1f), new Keyframe(0.25f, 0.3f), new Keyframe(1f, 0.5f)));
        GameObject waterSplash = prefab("WaterSplash", typeof(AudioSource), typeof(WaterSplash));
        // The WaterSplash fields are filled on the object MakePrefab returned, before the ball is
        // wired to it.
        fill(waterSplash.GetComponent<WaterSplash>());
        wire(ball, "waterSplashEffectPrefab", waterSplash);
        GameObject sandPoof = make("SandPoof", null, typeof(SandPoof));
        // The poof's animation sits on a child, whose end-of-animation event removes the poof.
        AnimationEventHelper poofEvent = make("PoofVis", sandPoof.transform, typeof(Animator)).AddComponent<AnimationEventHelper>();
        // The listener is bound to this very poof's FinishEffect before the poof goes through
        // MakePrefab below, so the event is in place when the prefab is made.
        var helperEvent = new AnimationEventHelper.MyHelperEvent();
        helperEvent.AddListener(sandPoof.GetComponent<SandPoof>().FinishEffect);
        wire(poofEvent, "helperEvent", helperEvent);
        wire(ball, "sandPoofEffectPrefab", Player.MakePrefab(sandPoof));
        wire(ball, "divotMarkPrefab", prefab("DivotMark", typeof(DivotMark)));
        // fill only touches empty fields, so it comes after the wire calls; filling first would
        // make extra objects named after the prefab fields.
        fill(ball);
        wire(make("BallShadow", null).AddComponent<BallShadow>(), "myBall", ballObject.transform);

        ShotAimer aimer = make("ShotAimer", null).AddComponent<ShotAimer>();
        ShotTarget target = make("ShotTarget", null).AddComponent<ShotTarget>();
        LineRenderer shotLine = make("ShotLine", null).AddComponent<LineRenderer>();

        GameObject rig = make("CameraRig", null);
        // The camera sits at the rig's local zero, so it looks down from CAMERA_HEIGHT, 300 units
        // up.
        rig.transform.position = new Vector3(0f, GolfConstants.CAMERA_HEIGHT, 0f);
        CameraMover cameraMover = rig.AddComponent<CameraMover>();
        camera(rig.transform, Vector3.zero);
        make("TargetTransform", rig.transform);
        wire(cameraMover, "ballTarget", ball);
        wire(cameraMover, "shotAimIndicatorTarget", target);
        wire(cameraMover, "flyoverTarget", make("FlyoverTarget", null).AddComponent<CameraFlyoverTarget>());
        // Follow runs from 0.02 at 0 to 0.2 at 1; zoom below stops at 0.1.
        wire(cameraMover, "cameraFollowLerpFactor", new AnimationCurve(new Keyframe(0f, 0.02f), new Keyframe(1f, 0.2f)));
        wire(cameraMover, "cameraZoomLerpFactor", new AnimationCurve(new Keyframe(0f, 0.02f), new Keyframe(1f, 0.1f)));

        GameObject wind = make("WindParticleWrangler", null);
        // All eight particles and their ParticleVis children exist before WindParticleWrangler is
        // added to their parent.
        for (int i = 0; i < 8; i++)
        {
            GameObject particle = make("WindParticle", wind.transform);
            make("ParticleVis", particle.transform);
            particle.AddComponent<WindParticle>();
        }
        WindParticleWrangler wrangler = wind.AddComponent<WindParticleWrangler>();

        GameObject meter = make("StrokeMeter", null, typeof(RectTransform));
        foreach (string part in new[] { "StrokeMeterRegular", "StrokeMeterPutting", "StrokeMeterIndicator", "BackSwingClickMarker", "WildBackSwingClickMarker", "FollowthroughClickMarker" })
        {
            make(part, meter.transform, typeof(RectTransform));
        }

        GameObject ui = make("GameUI", null, typeof(AudioSource), typeof(ScreenshotHelper));
        GameUI gameUI = ui.AddComponent<GameUI>();
        StrokeHandler strokeHandler = make("StrokeHandler", null, typeof(AudioSource)).AddComponent<StrokeHandler>();
        // References are set by field name; wire throws if a name is not a field of that exact
        // type.
        wire(manager, "strokeHandler", strokeHandler);
        wire(manager, "gameUI", gameUI);
        wire(gameUI, "strokeHandler", strokeHandler);
        fill(gameUI);
        foreach (string dialog in new[] { "shotResultDialog", "holeResultDialog", "scorecardDialog", "confirmRetireDialog", "holeResultChipInTokenImage" })
        {
            // These objects are the ones fill made for GameUI's fields, found by the field's own
            // name; find throws if a field was already set or not serialized, since then no such
            // object was made.
            find(dialog).SetActive(false);
        }

        wire(strokeHandler, "hole", hole);
        wire(strokeHandler, "ball", ball);
        wire(strokeHandler, "pin", pin);
        wire(strokeHandler, "tee", tee);
        wire(strokeHandler, "myWindParticleWrangler", wrangler);
        wire(strokeHandler, "gameUI", gameUI);
        wire(strokeHandler, "cameraMover", cameraMover);
        wire(strokeHandler, "shotAimer", aimer);
        wire(strokeHandler, "shotTarget", target);
        wire(strokeHandler, "shotLine", shotLine);
        wire(strokeHandler, "strokeMeterParent", meter.transform);
        // Keys 0 → 0, 0.5 → 0.3 and 1 → 1, so a middling value keeps well under half its effect.
        wire(strokeHandler, "shotAccuracyMultiplierCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 0.3f), new Keyframe(1f, 1f)));
        wire(strokeHandler, "teeParticlePrefab", prefab("TeeOffTee", typeof(TeeOffTee)));
        fill(strokeHandler);

        HowToPlayUI howToPlay = make("HowToPlayUI", null).AddComponent<HowToPlayUI>();
        fill(howToPlay);
        // howToPlayPanel was made by fill for HowToPlayUI and starts hidden.
        find("howToPlayPanel").SetActive(false);
    }

    static void buildEditor()
    {
        // No rig here: the camera stands at the root, 900 up and 400 back along x.
        camera(null, new Vector3(-400f, 900f, 0f));
        GameObject physicsLayer = layer("HoleImagePhysicsLayer", null);
        physicsLayer.AddComponent<MeshCollider>();
        GameObject beautyLayer = layer("HoleImageBeautyLayer", null);
        // Raised by BEAUTY_LAYER_OFFSET, 0.01, so the beauty layer lies just over the physics
        // layer at height 0.
        beautyLayer.transform.position = new Vector3(0f, GolfConstants.BEAUTY_LAYER_OFFSET, 0f);

        HoleObjectPlacer placer = make("HoleObjectPlacer", null).AddComponent<HoleObjectPlacer>();
        wire(placer, "tee", make("Tee", null).AddComponent<Tee>());
        wire(placer, "pin", pinObject(null));
        // Range(1, 5) gives 1 to 5, so the waypoints are Waypoint1 to Waypoint5.
        wire(placer, "flyoverWaypoints", Enumerable.Range(1, 5).Select(i => make("Waypoint" + i, null).AddComponent<FlyoverWaypoint>()).ToArray());

        HoleEditor editor = make("HoleEditor", null).AddComponent<HoleEditor>();
        wire(editor, "myHoleObjectPlacer", placer);
        wire(editor, "physicsLayerRenderer", physicsLayer.GetComponent<MeshRenderer>());
        wire(editor, "beautyLayerRenderer", beautyLayer.GetComponent<MeshRenderer>());
        fill(editor);
        // The toggles are objects fill made for HoleEditor's fields; their listeners go on after
        // fill, as the scene's own event wiring would.
        find("beautyLayerVisToggle").GetComponent<Toggle>().onValueChanged.AddListener(editor.SetBeautyLayerVisibility);
        find("waypointVisToggle").GetComponent<Toggle>().onValueChanged.AddListener(editor.SetWaypointVisibility);
        find("errorPanel").SetActive(false);
    }

    static void buildTools()
    {
        // Seen from here, a screen pixel falls on the same pixel of the course image.
        camera(null, new Vector3(460f, 540f / (float)Math.Tan(30.0 * Math.PI / 180.0), 40f));
        Texture2D course = (Texture2D)Resources.Load(CourseImage);
        GameObject plane = layer("Course", null);
        plane.AddComponent<MeshCollider>();
        plane.GetComponent<MeshRenderer>().sharedMaterial = new Material { name = "Course", mainTexture = course };

        // Stands in for the course camera, which renders the course into this texture.
        var renderTexture = new RenderTexture(course.width, course.height, 24);
        // Blit copies the course image into the render texture, which has the image's width and
        // height and a 24-bit depth buffer.
        Graphics.Blit(course, renderTexture);

        // The prefix names each filled object, for example "ColorDistance.field", so the three
        // tools' pieces never share a name.
        fill(make("ColorDistance", null).AddComponent<ColorDistance>(), "ColorDistance.");
        TextureSampler textureSampler = make("TextureSampler", null).AddComponent<TextureSampler>();
        // Set before fill, so fill leaves this field alone.
        textureSampler.courseRenderTexture = renderTexture;
        fill(textureSampler, "TextureSampler.");
        fill(make("UVSampler", null).AddComponent<UVSampler>(), "UVSampler.");
        GameObject speaker = make("Speaker", null, typeof(AudioSource));
        speaker.GetComponent<AudioSource>().clip = new AudioClip { name = "speakerTestClip" };
        speaker.AddComponent<SpeakerTest>();
    }

    static GameObject make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        // worldPositionStays is false, so the object keeps its local values; a null parent leaves
        // it at the root.
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>A hole image plane, 1000 units across, at the physics layer's height.</summary>
    static GameObject layer(string name, Transform parent)
    {
        GameObject plane = make(name, parent, typeof(MeshRenderer));
        plane.transform.localScale = new Vector3(100f, 1f, 100f);
        // Each layer gets its own new material, so changing one layer's material leaves the other
        // untouched.
        plane.GetComponent<MeshRenderer>().sharedMaterial = new Material { name = "NewHole" };
        return plane;
    }

    static Pin pinObject(Transform parent)
    {
        GameObject pin = make("Pin", parent);
        // FlagVis, with its Animator and Animation, is in place before Pin is added.
        make("FlagVis", pin.transform, typeof(Animator), typeof(Animation));
        return pin.AddComponent<Pin>();
    }

    /// <summary>The main camera, looking straight down with +z at the top of the screen.</summary>
    static void camera(Transform parent, Vector3 position)
    {
        GameObject cam = make("Main Camera", parent, typeof(Camera));
        cam.transform.localPosition = position;
        // A 90° pitch points the camera straight down the -y axis and turns its up direction to
        // +z.
        cam.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
    }

    static GameObject prefab(string name, params Type[] components) => Player.MakePrefab(make(name, null, components));

    /// <summary>
    /// First throws when no object has that name; with several, it takes whichever
    /// FindObjectsOfType lists first.
    /// </summary>
    static GameObject find(string name) => Object.FindObjectsOfType<Transform>().First(t => t.name == name).gameObject;

    static void wire(object component, string field, object value)
    {
        // GetField with these flags sees private fields of the object's own type only, not those
        // declared in a base class; an unknown name gives null and SetValue then throws.
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
    }

    /// <summary>
    /// Gives every serialized field still empty its own piece: a UI object named after the field
    /// (nine for a scorecard row), or a sprite, clip, material or one-clip sound bank of that name.
    /// </summary>
    static void fill(Component component, string prefix = "")
    {
        // DeclaredOnly leaves fields inherited from base classes unfilled.
        foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
            // A value-type field boxes to a non-null value, so it is always skipped; private
            // fields without SerializeField are skipped too.
            if (f.GetValue(component) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField))))
            {
                continue;
            }
            Type type = f.FieldType;
            string name = prefix + f.Name;
            if (type.IsArray)
            {
                // Every array gets nine entries, named "field[1]" to "field[9]".
                Array tiles = Array.CreateInstance(type.GetElementType(), 9);
                for (int i = 0; i < 9; i++)
                {
                    tiles.SetValue(piece(type.GetElementType(), name + "[" + (i + 1) + "]"), i);
                }
                f.SetValue(component, tiles);
            }
            else if (type == typeof(ZALTANEXSimpleSoundBank))
            {
                var bank = new ZALTANEXSimpleSoundBank();
                // The bank's private clips field is set by reflection to one clip carrying the
                // field's name.
                wire(bank, "clips", new[] { new AudioClip { name = name } });
                f.SetValue(component, bank);
            }
            else
            {
                f.SetValue(component, piece(type, name));
            }
        }
    }

    static object piece(Type type, string name)
    {
        // Sprites, clips and materials come bare from Activator with only a name; any other type
        // gets a fresh root object with a RectTransform.
        if (type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Material))
        {
            var asset = (Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
        GameObject go = make(name, null, typeof(RectTransform));
        if (type == typeof(GameObject)) return go;
        // A Transform field gets that object's RectTransform too, since RectTransform is a
        // Transform.
        if (type == typeof(RectTransform) || type == typeof(Transform)) return go.transform;
        // Any other field type is added to the new object as a component.
        return go.AddComponent(type);
    }
}
