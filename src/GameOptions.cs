/*
 * Keeps one persistent set of round options: wind and green-break ranges, randomize flags,
 * perfect-shot tolerances and club-selection mode. Awake keeps the first instance across scene
 * loads and destroys any later one. initialize then seeds defaults with min equal to max, so the
 * starting speed and intensity are exactly the minimums. The getters return cached values, but
 * when a randomize flag is set they reroll on every call, so two consecutive calls can differ.
 * SetGameDifficultyOptions replaces the settings and rerolls all four values once.
 */
using UnityEngine;

public class GameOptions : MonoBehaviour
{
    private Vector3 _currentWindDirection = Vector3.zero;

    private Vector3 _currentGreenBreakDirection = Vector3.zero;

    private GolfConstants.eGolfDifficulty _selectedDifficulty;
    private float _minWindSpeedForRound;
    private float _maxWindSpeedForRound;
    private bool _randomizeWindForRound;
    private GolfConstants.eWindSpeedAndGreenOptions _windLevelOption;
    private float _currentWindSpeed;

    private float _minGreenBreakForRound;
    private float _maxGreenBreakForRound;
    private bool _randomizeGreenBreakForRound;
    private GolfConstants.eWindSpeedAndGreenOptions _greenBreakLevelOption;
    private float _currentGreenBreakIntensity;

    private float _currentPerfectAccuracyTolerance;
    private float _currentPerfectPowerTolerance;
    
    private GolfConstants.eAutomaticClubSelectionMode _automaticClubSelectionMode;

    public float CurrentPerfectAccuracyTolerance => _currentPerfectAccuracyTolerance;
    public float CurrentPerfectPowerTolerance => _currentPerfectPowerTolerance;
    public GolfConstants.eAutomaticClubSelectionMode AutomaticClubSelectionMode => _automaticClubSelectionMode;

    private bool initialized = false;

    private static GameOptions _instance;

    /// <summary>
    /// Null until the first GameOptions object runs Awake.
    /// </summary>
    public static GameOptions Instance => _instance;


    private void Awake()
    {
        // A second object destroys itself before touching _instance, so the surviving instance and
        // its settings persist.
        if (_instance != null)
        {
            Debug.LogWarning("GameOptions:: Duplicate instance of GameOptions, deleting second one.");
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);

        initialize();
    }

    private void initialize()
    {
        if (!initialized)
        {
            initialized = true;
            _minWindSpeedForRound = GolfConstants.MIN_WIND_SPEED;
            // With min equal to max, Random.Range returns exactly MIN_WIND_SPEED.
            _maxWindSpeedForRound = GolfConstants.MIN_WIND_SPEED;
            getRandomizedWindSpeed();
            getRandomizedWindDirection();
            _minGreenBreakForRound = GolfConstants.MIN_GREEN_BREAK;
            _maxGreenBreakForRound = GolfConstants.MIN_GREEN_BREAK;
            getRandomizedGreenBreakIntensity();
            getRandomizedGreenBreakDirection();

            // The tolerances are assigned only here in this class; SetGameDifficultyOptions leaves
            // them unchanged.
            _currentPerfectAccuracyTolerance = GolfConstants.MIN_PERFECT_ACCURACY_TOLERANCE;
            _currentPerfectPowerTolerance = GolfConstants.MIN_PERFECT_POWER_TOLERANCE;
        }
    }

    private void getRandomizedWindDirection()
    {
        // Random x and z in -1..1 with y zeroed give a horizontal direction; (0.3, 0, -0.4)
        // normalizes to (0.6, 0, -0.8).
        _currentWindDirection.x = Random.Range(-1f, 1f);
        _currentWindDirection.y = 0f;
        _currentWindDirection.z = Random.Range(-1f, 1f);
        _currentWindDirection = _currentWindDirection.normalized;
    }

    private void getRandomizedWindSpeed()
    {
        // Draws from the round's current range; it is called again whenever the range or the
        // randomize flag calls for a new value.
        _currentWindSpeed = Random.Range(_minWindSpeedForRound, _maxWindSpeedForRound);
    }

    private void getRandomizedGreenBreakDirection()
    {
        _currentGreenBreakDirection.x = Random.Range(-1f, 1f);
        _currentGreenBreakDirection.y = 0f;
        _currentGreenBreakDirection.z = Random.Range(-1f, 1f);
        _currentGreenBreakDirection = _currentGreenBreakDirection.normalized;
    }

    private void getRandomizedGreenBreakIntensity()
    {
        _currentGreenBreakIntensity = Random.Range(_minGreenBreakForRound, _maxGreenBreakForRound);
    }

    public Vector3 GetWindDirection()
    {
        // With randomization on, every call rerolls, so callers that need the same wind twice must
        // keep the returned value.
        if (_randomizeWindForRound)
        {
            getRandomizedWindDirection();
        }
        return _currentWindDirection;
    }

    public float GetWindSpeed()
    {
        if (_randomizeWindForRound)
        {
            getRandomizedWindSpeed();
        }
        return _currentWindSpeed;
    }

    public Vector3 GetGreenBreakDirection()
    {
        if (_randomizeGreenBreakForRound)
        {
            getRandomizedGreenBreakDirection();
        }
        return _currentGreenBreakDirection;
    }

    public float GetGreenBreakIntensity()
    {
        if (_randomizeGreenBreakForRound)
        {
            getRandomizedGreenBreakIntensity();
        }
        return _currentGreenBreakIntensity;
    }

    public void SetGameDifficultyOptions(
        GolfConstants.eGolfDifficulty selectedDifficulty,
        float minWind,
        float maxWind,
        bool randomizeWind,
        GolfConstants.eWindSpeedAndGreenOptions windLevelOption,
        float minBreak,
        float maxBreak,
        bool randomizeBreak,
        GolfConstants.eWindSpeedAndGreenOptions breakLevelOption,
        GolfConstants.eAutomaticClubSelectionMode clubSelectionMode)
    {
        _selectedDifficulty = selectedDifficulty;
        _minWindSpeedForRound = minWind;
        _maxWindSpeedForRound = maxWind;
        _randomizeWindForRound = randomizeWind;
        _windLevelOption = windLevelOption;

        _minGreenBreakForRound = minBreak;
        _maxGreenBreakForRound = maxBreak;
        _randomizeGreenBreakForRound = randomizeBreak;
        _greenBreakLevelOption = breakLevelOption;

        _automaticClubSelectionMode = clubSelectionMode;

        // Rerolls happen after the new ranges are stored, so the cached values immediately reflect
        // the new settings even when randomization is off.
        getRandomizedWindDirection();
        getRandomizedWindSpeed();
        getRandomizedGreenBreakDirection();
        getRandomizedGreenBreakIntensity();
    }

    public string GetGameDifficultyString()
    {
        string retVal = "Difficulty: ";
        // Each enum is cast to int to index its label array, so those arrays must list labels in
        // enum order.
        retVal += GolfConstants.DifficultyLabels[(int)_selectedDifficulty] + "\n";
        // Only the custom difficulty lists its individual settings; preset levels show just their
        // name.
        if (_selectedDifficulty == GolfConstants.eGolfDifficulty.CUSTOM)
        {
            retVal += "Max Winds: " + GolfConstants.WindSpeedValueLabels[(int)_windLevelOption] + "\n";
            retVal += "Randomized Wind: " + (_randomizeWindForRound ? "YES" : "NO") + "\n";
            retVal += "Max Green Break: " + GolfConstants.GreenBreakValueLabels[(int)_greenBreakLevelOption] + "\n";
            retVal += "Randomized Green Break: " + (_randomizeGreenBreakForRound ? "YES" : "NO") + "\n";
            retVal += "Club Selection Mode: " + GolfConstants.AutomaticClubSelectionValueLabels[(int)_automaticClubSelectionMode] + "\n";
        }
        return retVal;
    }


}
