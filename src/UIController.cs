using TMPro;
using UnityEngine;

/// <summary>
/// The screen's texts and screens outside the level's own: countdown, clock and the results.
/// </summary>
public class UIController : MonoBehaviour
{
    public static UIController Instance;

    [SerializeField] private TextMeshProUGUI countdownText;
    [SerializeField] private GameObject clock;

    [SerializeField] private GameObject gameOverScreen;
    [SerializeField] private TextMeshProUGUI intactText;
    [SerializeField] private TextMeshProUGUI partlyDestroyedText;
    [SerializeField] private TextMeshProUGUI destroyedText;
    [SerializeField] private TextMeshProUGUI scoreText;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void SetCountdownText(string text)
    {
        countdownText.SetText(text);
    }

    public void StartClock()
    {
        clock.SetActive(true);
    }

    public void SetResults(int intact, int partlyDestroyed, int destroyed, int score)
    {
        intactText.SetText(intact.ToString());
        partlyDestroyedText.SetText(partlyDestroyed.ToString());
        destroyedText.SetText(destroyed.ToString());
        scoreText.SetText("$" + score.ToString());
    }

    public void ShowGameOver()
    {
        gameOverScreen.SetActive(true);
    }
}
