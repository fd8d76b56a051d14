using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the front nine: reads the nine hole files the editor writes, fills the scorecard, sets up
/// each hole for StrokeHandler and keeps the scores.
/// </summary>
public class GolfGameManager : MonoBehaviour
{
    [SerializeField]
    private StrokeHandler strokeHandler;
    [SerializeField]
    private GameUI gameUI;

    private readonly int frontNineHoleCount = 9;
    private readonly string mainMenuSceneName = "MainMenu";

    private GolfHoleDataPackage[] frontNineHoleData;
    private int[] frontNineScores;
    private int currentHoleIndex = 0;

    private bool gamePaused = false;
    public bool GamePaused => gamePaused;
    private float timeScaleBeforePause = 1f;

    private static GolfGameManager _instance;
    public static GolfGameManager Instance => _instance;

    private void Awake()
    {
        _instance = this;
        loadFrontNine();
    }

    /// <summary>
    /// Runs before StrokeHandler's Start, so hole 1 is in place when the handler starts it.
    /// </summary>
    private void Start()
    {
        int totalPar = 0;
        foreach (GolfHoleDataPackage data in frontNineHoleData)
        {
            totalPar += data.HolePar;
        }
        gameUI.LoadFrontNineHoleData(frontNineHoleData, totalPar);
        setupCurrentHole();
    }

    private void loadFrontNine()
    {
        frontNineHoleData = new GolfHoleDataPackage[frontNineHoleCount];
        frontNineScores = new int[frontNineHoleCount];
        string dataPath = Application.streamingAssetsPath + GolfConstants.GOLF_COURSE_DATA_PATH;
        for (int i = 0; i < frontNineHoleCount; i++)
        {
            // Read as HoleEditor reads a hole, with its binder limiting the types in the file.
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new HoleEditor.GolfHoleDataBinder();
            using (FileStream file = File.Open(dataPath + "hole_" + (i + 1) + GolfConstants.GOLF_HOLE_FILE_EXTENSION, FileMode.Open, FileAccess.Read))
            {
                frontNineHoleData[i] = (GolfHoleDataPackage)bf.Deserialize(file);
            }
        }
    }

    private void setupCurrentHole()
    {
        GolfHoleDataPackage data = frontNineHoleData[currentHoleIndex];
        strokeHandler.SetupHoleForPlay(data);
        gameUI.SetHoleData(data.HoleNumber, data.HolePar);
    }

    public void EndCurrentHole(int strokes)
    {
        frontNineScores[currentHoleIndex] = strokes;

        // The delta counts only the holes played so far.
        int totalScore = 0;
        int parPlayed = 0;
        for (int i = 0; i <= currentHoleIndex; i++)
        {
            totalScore += frontNineScores[i];
            parPlayed += frontNineHoleData[i].HolePar;
        }
        gameUI.RefreshFrontNineScoreData(frontNineScores, totalScore, totalScore - parPlayed);
        gameUI.ShowScorecardDialog(currentHoleIndex == frontNineHoleCount - 1);
    }

    public void ContinueGameAfterScorecard()
    {
        currentHoleIndex++;
        setupCurrentHole();
        strokeHandler.StartHole();
    }

    /// <summary>
    /// One stroke is always a hole-in-one; otherwise the strokes against par name the result, and
    /// anything past a triple bogey is a disaster.
    /// </summary>
    public GolfConstants.eHoleResult GetHoleResultType(int strokes)
    {
        if (strokes == 1)
        {
            return GolfConstants.eHoleResult.HOLE_IN_ONE;
        }

        int delta = strokes - frontNineHoleData[currentHoleIndex].HolePar;
        if (delta <= -3)
        {
            return GolfConstants.eHoleResult.ALBATROSS;
        }
        switch (delta)
        {
            case -2: return GolfConstants.eHoleResult.EAGLE;
            case -1: return GolfConstants.eHoleResult.BIRDIE;
            case 0: return GolfConstants.eHoleResult.PAR;
            case 1: return GolfConstants.eHoleResult.BOGEY;
            case 2: return GolfConstants.eHoleResult.DOUBLE_BOGEY;
            case 3: return GolfConstants.eHoleResult.TRIPLE_BOGEY;
            default: return GolfConstants.eHoleResult.DISASTER;
        }
    }

    public void PauseGame()
    {
        if (!gamePaused)
        {
            timeScaleBeforePause = Time.timeScale;
            Time.timeScale = 0f;
            gamePaused = true;
        }
    }

    public void UnPauseGame()
    {
        if (gamePaused)
        {
            Time.timeScale = timeScaleBeforePause;
            gamePaused = false;
        }
    }

    public void ReturnToMainMenu()
    {
        SceneManager.LoadScene(mainMenuSceneName);
    }
}
