using UnityEngine;

/// <summary>
/// Shows the how-to-play screen, opened from the round's button.
/// </summary>
public class HowToPlayUI : MonoBehaviour
{
    [SerializeField]
    private GameObject howToPlayPanel;

    private static HowToPlayUI _instance;

    public static HowToPlayUI Instance => _instance;

    private void Awake()
    {
        _instance = this;
    }

    public void OpenHowToPlayScreen()
    {
        howToPlayPanel.SetActive(true);
    }
}
