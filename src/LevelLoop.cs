/*
 * Runs one timed level. A countdown from LevelTimer fires the configured tremors in order as the
 * elapsed share of time passes each ActivationMoment. Each tremor warns one group of artefacts and
 * crashes the previous group. The money total starts as the sum of all artefact scores and shrinks
 * as artefacts report losses. The level ends when the timer runs out, which kills the player and
 * zeroes the reported score, or when Exit calls Escaped.
 */
using EasyButtons;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// One scripted tremor: its artefacts start shaking when it fires and crash when the next standard
/// tremor fires.
/// </summary>
[System.Serializable]
public class Tremor
{
    public List<ArtefactBase> Artefacts;
    [Range(0f, 1f)] public float ActivationMoment;
    [Range(0f, 0.5f)] public float TremorStrenght;
    public int Duration;
    public bool IsWaiting = true;
}

public class LevelLoop : MonoBehaviour
{
    public static LevelLoop instance;
    
    public int TotalScore;

    private List<ArtefactBase> artefacts;
    [SerializeField] public List<Tremor> tremors;
    private int CurrentTremor;

    [SerializeField] public int LevelTimer;
    private float Timer;

    [SerializeField] private TextMeshProUGUI timer;
    private bool clockRunning;

    [SerializeField] private CameraFollower follower;

    private bool _gameStarted = false;
    public bool GameStarted {
        get { return _gameStarted; }
    }

    [SerializeField] private TextMeshProUGUI scoreText;

    int destroyed = 0;
    int partlyDestroyed = 0;

    [SerializeField] Tremor endTremor;

    bool died = false;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }
    void Start()
    {
        Timer = LevelTimer;

        Time.timeScale = 1;
        Cursor.visible = true;

        StartGame();
        StartCoroutine(nameof(SetCanera));
    }

    /// <summary>
    /// Waits until the end of the frame so that every artefact's Start has copied its Score from
    /// settings before the total is summed.
    /// </summary>
    IEnumerator GetArtefacts()
    {
        yield return new WaitForEndOfFrame();
        artefacts = new List<ArtefactBase>(FindObjectsOfType<ArtefactBase>());
        TotalScore = artefacts.Select(x => x.Score).Sum();
        scoreText.SetText("$" + TotalScore.ToString());
    }

    private void StartGame()
    {
        _gameStarted = true;
        clockRunning = true;

        UIController.Instance.SetCountdownText("");
        UIController.Instance.StartClock();

        StartCoroutine(nameof(GetArtefacts));
    }

    IEnumerator SetCanera()
    {
        yield return new WaitForSeconds(.1f);
        CameraFollower.Instance.SetTarget(PlayerController.Instance.transform);
    }

    // Update is called once per frame
    void Update()
    {
        if(clockRunning)
        {
            Timer -= Time.deltaTime;

            // Fires once the elapsed share passes ActivationMoment. For example, LevelTimer 120
            // and Timer 90 give 1 - 90/120 = 0.25, so a tremor at 0.2 fires; at most one tremor
            // fires per frame.
            if (CurrentTremor < tremors.Count && tremors[CurrentTremor].ActivationMoment < 1 - Timer / LevelTimer)
            {
                ActivateTremor(tremors[CurrentTremor]);
            }

            timer.SetText(((int) Timer).ToString());

            if (Timer < 0)
            {
                died = true;
                PlayerController.Instance.Die();
                timer.SetText("0");
                clockRunning = false;
            }
        }
    }

    /// <summary>
    /// Standard tremors shake their artefacts, crash the previous tremor's group and advance
    /// CurrentTremor. The end tremor passes false, so it only shakes and leaves the sequence and
    /// its IsWaiting flag unchanged.
    /// </summary>
    void ActivateTremor(Tremor tremor, bool standardTremor = true)
    {

        if (tremor.IsWaiting)
        {
            SoundManager.Instance.PlayTremor();
            ActivateScreenShake(tremor.TremorStrenght);

            foreach (ArtefactBase artefact in tremor.Artefacts)
            {
                // Start shaking the artefact to show when it is about to crash.
                artefact.StartShaking();
            }
        }

        if (standardTremor)
        {
            tremor.IsWaiting = false;

            if (CurrentTremor > 0)
            {
                CrashUnwrappedArtefacts();
            }

            CurrentTremor++;
        }
    }

    void CrashUnwrappedArtefacts()
    {
        // Crash the previous round if they are not wrapped
        tremors[CurrentTremor - 1].Artefacts.ForEach(artefact => artefact.CreateCrash());
    }

    /// <summary>
    /// The duration is taken from the current tremor, or from the last one once every tremor has
    /// fired, even when the strength comes from the end tremor.
    /// </summary>
    void ActivateScreenShake(float strenght)
    {
        follower.StartShake(tremors[Mathf.Min(CurrentTremor, tremors.Count - 1)].Duration, strenght);
    }

    public void UpdateScore(int score)
    {
        // Subtracts a lost artefact's remaining value from the displayed total.
        TotalScore -= score;
        scoreText.SetText("$" + TotalScore.ToString());
    }

    private static void Shuffle<T>(List<T> list)
    {
        var random = new System.Random();
        for (var i = list.Count - 1; i > 0; i--)
        {
            var index = random.Next(i + 1);
            var value = list[i];
            list[i] = list[index];
            list[index] = value;
        }
    }

    /// <summary>
    /// Inspector button that shuffles the scene's artefacts into equal groups for every tremor
    /// except the last. The last tremor's list is emptied, so it only crashes the final group.
    /// Example: 10 artefacts and 4 tremors give groups of ceil(10 / 3) = 4, filled as 4, 4 and 2.
    /// </summary>
    [Button]
    private void AssignArtifacts()
    {
        artefacts = new List<ArtefactBase>(FindObjectsOfType<ArtefactBase>());

        tremors[tremors.Count - 1].Artefacts = new List<ArtefactBase>();

        Shuffle(artefacts);

        int artefactsPerTremor = Mathf.CeilToInt((float) artefacts.Count / (tremors.Count - 1));

        int currentArtefact = 0;
        for (int i = 0; i < tremors.Count - 1; i++)
        {
            tremors[i].Artefacts = new List<ArtefactBase>();

            for (int o = 0; o < artefactsPerTremor; o++)
            {
                tremors[i].Artefacts.Add(artefacts[currentArtefact]);
                currentArtefact++;
                if (currentArtefact >= artefacts.Count) return;
            }
        }
    }

    /// <summary>
    /// The saved count is all artefacts minus partial and full losses. The score, timer and bubble
    /// wrap HUD are hidden behind the results.
    /// </summary>
    public void LevelFail()
    {
        if (died) TotalScore = 0;

        UIController.Instance.SetResults(artefacts.Count - partlyDestroyed - destroyed, partlyDestroyed, destroyed, TotalScore);
        UIController.Instance.ShowGameOver();
        scoreText.transform.parent.gameObject.SetActive(false);
        timer.gameObject.SetActive(false);
        BubbleWrapUI.instance.gameObject.SetActive(false);
    }

    public void UpdateStats(bool isPartly)
    {
        if (isPartly) partlyDestroyed++;
        else destroyed++;
    }

    /// <summary>
    /// Stops the clock so that no further tremor or timeout fires, then crashes every artefact;
    /// wrapped artefacts survive and unwrapped ones report losses.
    /// </summary>
    public void Escaped()
    {
        clockRunning = false;
        ActivateTremor(endTremor, false);

        foreach (ArtefactBase artefact in artefacts)
        {
            artefact.CreateCrash();
        }

        StartCoroutine(nameof(DelayedEnd));
    }

    IEnumerator DelayedEnd()
    {
        yield return new WaitForSeconds(3);
        LevelFail();
    }
}
