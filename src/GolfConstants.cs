using UnityEngine;

/// <summary>
/// Every fixed number, label and path of the game. World units are metres; the hole image planes
/// are 1000 units across, one pixel of the course image to the metre.
/// </summary>
public static class GolfConstants
{
    // Surfaces, in the order of GolfSurfaces; the enum's int value indexes that array.
    public enum eGolfSurface
    {
        FAIRWAY,
        ROUGH,
        DEEP_ROUGH,
        GREEN,
        BUNKER,
        WATER,
        CART_PATH,
        OUT_OF_BOUNDS
    }

    public enum eHoleResult
    {
        HOLE_IN_ONE,
        ALBATROSS,
        EAGLE,
        BIRDIE,
        PAR,
        BOGEY,
        DOUBLE_BOGEY,
        TRIPLE_BOGEY,
        DISASTER
    }

    public enum eGolfDifficulty
    {
        EASY,
        NORMAL,
        HARD,
        CUSTOM
    }

    public enum eWindSpeedAndGreenOptions
    {
        NONE,
        LIGHT,
        MEDIUM,
        HEAVY
    }

    public enum eAutomaticClubSelectionMode
    {
        AUTO_SELECT_ALL_CLUBS,
        DRIVER_PUTTER_ONLY
    }

    // Label arrays follow their enum's order, since GameOptions indexes them by the enum value.
    public static readonly string[] DifficultyLabels = { "Easy", "Normal", "Hard", "Custom" };
    public static readonly string[] WindSpeedValueLabels = { "None", "Light (up to 3 m/s)", "Medium (up to 6 m/s)", "Heavy (up to 10 m/s)" };
    public static readonly string[] GreenBreakValueLabels = { "None", "Light", "Medium", "Heavy" };
    public static readonly string[] AutomaticClubSelectionValueLabels = { "All Clubs", "Driver and Putter Only" };

    // Name, bounce, static friction and shot power; the colour is the one the physics image uses.
    public static readonly GolfSurface[] GolfSurfaces =
    {
        new GolfSurface("Fairway", 0.25f, 0.7f, 1.0f, new Color(95f / 255f, 205f / 255f, 121f / 255f)),
        new GolfSurface("Rough", 0.2f, 0.5f, 0.85f, new Color(54f / 255f, 125f / 255f, 71f / 255f)),
        new GolfSurface("Deep Rough", 0.15f, 0.35f, 0.65f, new Color(8f / 255f, 81f / 255f, 0f)),
        new GolfSurface("Green", 0.2f, 0.97f, 1.0f, new Color(134f / 255f, 255f / 255f, 84f / 255f)),
        new GolfSurface("Bunker", 0.05f, 0.3f, 0.75f, new Color(233f / 255f, 229f / 255f, 156f / 255f)),
        new GolfSurface("Water", 0.0f, 0.0f, 0.0f, new Color(0f, 0f, 233f / 255f)),
        new GolfSurface("Cart Path", 0.6f, 0.95f, 1.0f, new Color(128f / 255f, 128f / 255f, 128f / 255f)),
        new GolfSurface("Out of Bounds", 0.3f, 0.8f, 1.0f, new Color(1f, 1f, 1f))
    };

    // A full, perfect shot lands about its first-bounce distance and rests about its yard distance.
    public static readonly Club[] Clubs =
    {
        new Club(Club.eClubType.DRIVER, "Driver", 107.6f, 10f, 263f, 225f),
        new Club(Club.eClubType.WOOD, "3 Wood", 89.1f, 14f, 233f, 200f),
        new Club(Club.eClubType.IRON, "5 Iron", 73.0f, 20f, 195f, 169f),
        new Club(Club.eClubType.IRON, "7 Iron", 63.6f, 26f, 169f, 146f),
        new Club(Club.eClubType.IRON, "9 Iron", 55.9f, 32f, 139f, 120f),
        new Club(Club.eClubType.WEDGE, "Pitching Wedge", 49.0f, 38f, 110f, 95f),
        new Club(Club.eClubType.SAND_WEDGE, "Sand Wedge", 40.3f, 46f, 73f, 65f),
        new Club(Club.eClubType.PUTTER, "Putter", 55.0f, 0f, 31f, 31f)
    };
    public static readonly int CLUB_COUNT = Clubs.Length;

    public const float YARDS_TO_METERS = 0.9144f;

    // Ball and club physics
    public const float BALL_MASS_IN_KG = 0.0459f;
    public const float BALL_RADIUS_IN_METERS = 0.05f;
    public const float CLUB_LOFT_CONVERSION = 0.1f;
    public const float ACCURACY_ERROR_WIDTH_FACTOR = 0.1f;
    public const float ACCURACY_BONUS_FACTOR_FOR_PERFECT_POWER = 0.5f;
    public const float MIN_PERFECT_ACCURACY_TOLERANCE = 0.1f;
    public const float MIN_PERFECT_POWER_TOLERANCE = 0.05f;

    // The cup and the pin
    public const float CUP_RADIUS_IN_METERS = 1.0f;
    public const float PIN_RADIUS_IN_METERS = 0.1f;
    public const float PIN_FLAG_HEIGHT = 2.5f;
    public const float PIN_MAX_ROLL_INTO_HOLE_HEIGHT = 0.5f;
    public const float PIN_MAX_SINK_VELOCITY = 15f;
    public const float MIN_VELOCITY_FOR_PIN_BOUNCE = 5f;
    public const float PIN_VELOCITY_BOUNCE_FACTOR = 0.5f;
    public const float BALL_SKIP_OVER_CUP_FORCE = 40f;

    // Wind in metres per second, and green break
    public const float MIN_WIND_SPEED = 0f;
    public const float MAX_WIND_SPEED = 10f;
    public const float MIN_GREEN_BREAK = 0f;
    public const float GREEN_BREAK_FLAT_THRESHOLD = 0.1f;
    public const float GREEN_BREAK_LIGHT_THRESHOLD = 0.5f;
    public const float GREEN_BREAK_MEDIUM_THRESHOLD = 1.0f;
    public const float GREEN_BREAK_HEAVY_THRESHOLD = 1.5f;

    // Heights of the stacked layers, from the physics image up to the camera
    public const float PHYSICS_LAYER_OFFSET = 0f;
    public const float BEAUTY_LAYER_OFFSET = 0.01f;
    public const float TEE_LAYER_OFFSET = 0.02f;
    public const float PIN_LAYER_OFFSET = 0.03f;
    public const float SHOT_LINE_OFFSET = 0.04f;
    public const float SHOT_TARGET_OFFSET = 0.05f;
    public const float EDITOR_WAYPOINT_OFFSET = 0.06f;
    public const float BALL_FLOOR = 0.1f;
    public const float WIND_PARTICLE_OFFSET = 20f;
    public const float CAMERA_HEIGHT = 300f;

    public const float FAST_FORWARD_TIME_SCALE = 4f;

    // Hole files live under StreamingAssets, their images under Resources.
    public const string GOLF_COURSE_DATA_PATH = "/CourseData/";
    public const string GOLF_HOLE_IMAGES_PATH = "/Resources/HoleImages/";
    public const string GOLF_HOLE_IMAGES_LOAD_RESOURCES_PATH = "HoleImages/";
    public const string GOLF_HOLE_FILE_EXTENSION = ".golfhole";
    public const string GOLF_COURSE_IMAGE_FILE_EXTENSION = ".png";
}
