using UnityEngine;

/// <summary>
/// Saves the final scorecard as a picture, named by the time it was taken.
/// </summary>
public class ScreenshotHelper : MonoBehaviour
{
    /// <summary>
    /// Writes the file and returns its name.
    /// </summary>
    public string CaptureScreenshot()
    {
        string fileName = "Scorecard_" + System.DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".png";
        ScreenCapture.CaptureScreenshot(fileName);
        Debug.Log("ScreenshotHelper:: Saved '" + fileName + "'");
        return fileName;
    }
}
