/*
 * Models one breakable artefact: it copies its score and wrap cost from a size-specific settings
 * singleton, drains that cost while it is being wrapped, and shakes, falls and reports its loss
 * when crashed. WrapUI and WrappingQTE call CancelWrapping and CompletedQuickTimeEvent during
 * wrapping, and LevelLoop calls StartShaking and CreateCrash from its tremors. A subclass must set
 * _settings before calling base Start, because SetValues reads it. Artefacts marked IsVisual skip
 * all gameplay.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class ArtefactBase : MonoBehaviour {

    protected ArtefactSettings _settings;
    protected LevelLoop _level;

    [SerializeField]
    public WrapUI CanvasWrap;

    [SerializeField]
    public GameObject BaseModel;
    [SerializeField]
    public GameObject WrappedModel;

    /// <summary>
    /// Value this artefact adds to the level total; WasSaved cuts it to a third by integer division
    /// (100 becomes 33), and an unwrapped crash subtracts whatever remains.
    /// </summary>
    [HideInInspector]
    public int Score;
    // The amount of bubble wrap units needed to wrap
    [SerializeField]
    public int QuicktimeEventReduceAmount;
    public int TotalBubbleWrapNeeded;
    // The amount of bubble wrap that still needs to be done
    [HideInInspector]
    protected float WrappedAmount;

    // For debuggin.
    [SerializeField]
    public int WrappedAmountShow;

    // If the artefact is being wrapped
    [SerializeField]
    public bool IsShaking;
    [SerializeField]
    public bool IsWrapped;
    [SerializeField]
    public bool IsBeingWrapped;

    // Outline effect
    [SerializeField]
    private Outline outline;
    [SerializeField]
    public bool IsHighlighted = false;
    Vector3 SafeZonePoint = new Vector3(-1, 0, 0);

    // This is for the shake effect
    [SerializeField]
    private Transform swivelPoint;
    private Vector3 swivelAxis;

    [SerializeField]
    private float rotationSpeed;
    [SerializeField]
    private float maxAngle;
    private float currentAngle = 0;

    private float direction = 1;
    private Rigidbody rb;

    [SerializeField]
    private GameObject gibs;

    private bool wasSaved = false;
    private bool crashed = false;

    [SerializeField]
    GameObject bubbleWrapNeededShowcase;
    [SerializeField]
    TextMeshPro bubbleWrapNeededShowcaseText;
    /// <summary>
    /// Set by Highlight and cleared at the end of every Update, so the cost label stays up only
    /// while Highlight keeps being called.
    /// </summary>
    bool bubbleWrapNeededShow = false;

    public bool IsVisual;

    protected void Awake() {
        BaseModel.SetActive(true);
        WrappedModel.SetActive(false);

        if (IsVisual) {
            outline.OutlineWidth = 0;
            return;
        }

        outline.OutlineColor = Color.white;
        outline.OutlineWidth = 10;

        // Maps a random point in the unit circle onto the XZ plane to pick a horizontal tilt axis.
        Vector2 random = Random.insideUnitCircle;
        swivelAxis = new Vector3(random.x, 0, random.y);
    }

    protected virtual void Start() {
        if (IsVisual) return;

        CanvasWrap = WrapUI.instance;
        SetValues();
    }

    /// <summary>
    /// Resets WrappedAmount to the full cost, so calling this again throws away any wrapping
    /// progress.
    /// </summary>
    public void SetValues() {
        Score = _settings.Score;
        TotalBubbleWrapNeeded = _settings.TotalBubbleWrapNeeded;
        QuicktimeEventReduceAmount = _settings.QuicktimeEventReduceAmount;
        WrappedAmount = TotalBubbleWrapNeeded;
        bubbleWrapNeededShowcaseText.text = $"-{TotalBubbleWrapNeeded}";
    }


    private float intDif;

    void Update() {
        if (IsVisual) return; //This is for the book visual artefacts.

        if (IsBeingWrapped) {
            WrappedAmount -= Time.deltaTime * PlayerController.Instance.BubbleWrapSpeed;
            // Example: TotalBubbleWrapNeeded 10 and WrappedAmount 3.7 show progress 10 - 3 = 7 and
            // a label of -3; below zero, progress shows the full 10.
            WrappedAmountShow = WrappedAmount > 0 ? TotalBubbleWrapNeeded - Mathf.FloorToInt(WrappedAmount) : TotalBubbleWrapNeeded;
            bubbleWrapNeededShowcaseText.text = $"-{Mathf.FloorToInt(WrappedAmount)}";

            // Regardless of wrap speed, one unit of the player's wrap is spent per full second;
            // subtracting 1 keeps the leftover fraction.
            intDif += Time.deltaTime;

            if (intDif > 1) {
                intDif -= 1;
                PlayerController.Instance.SpendWrap(1);
            }

            // Completion is checked after the decrement, so a quick-time reduction that drops the
            // amount below zero also finishes here on the next frame.
            if (WrappedAmount < 0) {
                intDif = 0;
                WrapComplete();
            }
        }

        // Check for artefact shake
        if (IsShaking) {
            // Determine the angle for this axis
            var thisRotation = rotationSpeed * Time.deltaTime * direction * Random.Range(0.1f, 1f);

            // For this axis, check the angle to make it follow a pendelum.
            var previousAngle = currentAngle;
            currentAngle += thisRotation;

            // Example: maxAngle 10, currentAngle 9 and a step of 3 give 12, which is clamped to 10
            // and reverses direction, so only 1 degree is rotated this frame.
            if (currentAngle >= maxAngle) {
                direction = -1;
                currentAngle = maxAngle;
            } else if (currentAngle <= -maxAngle) {
                direction = 1;
                currentAngle = -maxAngle;
            }

            // Only the clamped change is applied, so the tilt never passes maxAngle.
            transform.Rotate(swivelAxis.normalized, currentAngle - previousAngle, Space.Self);
        }

        outline.OutlineColor = Color.white;

        if (bubbleWrapNeededShow) {
            RotateText();
        }

        bubbleWrapNeededShow = false;
        bubbleWrapNeededShowcase.SetActive(false);
        outline.UpdateMaterialProperties();
    }

    void RotateText() {
        bubbleWrapNeededShowcase.transform.rotation = Quaternion.LookRotation(bubbleWrapNeededShowcase.transform.position - Camera.main.transform.position);
    }

    // Start the shake and create a force
    public void StartShaking() {
        IsShaking = true;
    }

    /// <summary>
    /// An active wrap is cancelled even on repeat calls, but the crash itself happens at most once.
    /// Unwrapped artefacts play a breaking sound and start DetermineScore, while wrapped ones only
    /// play a non-breaking sound and keep their score.
    /// </summary>
    public void CreateCrash() {
        if (IsBeingWrapped) CanvasWrap.CancelWrapping();
        if (crashed) return;

        rb = GetComponentInChildren<Rigidbody>();
        rb.isKinematic = false;
        rb.useGravity = true;
        IsShaking = false;

        SetNotInteractive();

        rb.AddForceAtPosition(-transform.forward * .5f, swivelPoint.transform.position + Vector3.up * 1, ForceMode.Impulse);

        AudioSource audioSource = gameObject.AddComponent<AudioSource>();
        if (!IsWrapped) {
            audioSource.PlayOneShot(SoundManager.Instance.GetRandomCrash());
            StartCoroutine(nameof(DetermineScore));
        } else
            audioSource.PlayOneShot(SoundManager.Instance.GetRandomNonBreakCrash());

        crashed = true;
    }

    /// <summary>
    /// After 1.5 seconds, removes the remaining Score from LevelLoop's total. It counts the loss as
    /// partial if the artefact was saved and as full otherwise; only a full loss swaps the model
    /// for gibs.
    /// </summary>
    IEnumerator DetermineScore() {
        yield return new WaitForSeconds(1.5f);
        LevelLoop.instance.UpdateScore(Score);

        if (wasSaved) {
            LevelLoop.instance.UpdateStats(true);
            yield break;
        }

        LevelLoop.instance.UpdateStats(false);

        if (gibs != null) {
            gibs.SetActive(true);
            gibs.transform.SetParent(BaseModel.transform.parent, true);
            BaseModel.SetActive(false);

            var rbs = GetComponentsInChildren<Rigidbody>();

            foreach (Rigidbody rb in rbs) {
                var random = Random.insideUnitCircle;
                rb.AddForceAtPosition(new Vector3(random.x, 0, random.y) * 2, swivelPoint.transform.position + Vector3.up * 1, ForceMode.Impulse);
            }
        }
    }

    IEnumerator DisableRigidbody() {
        yield return new WaitForSeconds(2);
    }

    /// <summary>
    /// Artefact is assigned before the panel is activated, because WrapUI's Update reads it on
    /// every frame.
    /// </summary>
    public void StartWrapping() {
        IsBeingWrapped = true;

        CanvasWrap.Artefact = this;
        CanvasWrap.gameObject.SetActive(true);
    }

    public void CancelWrapping() {
        PlayerController.Instance.WrappingDone();
        IsBeingWrapped = false;
    }

    /// <summary>
    /// Does nothing unless wrapping is in progress. The reduction can push WrappedAmount below
    /// zero, and Update then completes the wrap.
    /// </summary>
    public void CompletedQuickTimeEvent() {
        if (IsBeingWrapped) {
            WrappedAmount -= QuicktimeEventReduceAmount;
            WrappedAmountShow = TotalBubbleWrapNeeded - Mathf.FloorToInt(WrappedAmount);

            PlayerController.Instance.SpendWrap(QuicktimeEventReduceAmount);
        }
    }

    /// <summary>
    /// Turning the outline off ends highlighting, and IsWrapped makes a later crash take the
    /// non-breaking path.
    /// </summary>
    public void WrapComplete() {
        IsBeingWrapped = false;
        IsWrapped = true;

        WrappedModel.SetActive(true);

        PlayerController.Instance.WrappingDone();

        SetNotInteractive();
    }

    private void SetNotInteractive() {
        outline.enabled = false;
        outline.UpdateMaterialProperties();
    }

    public void Highlight() {
        outline.OutlineColor = Color.yellow;

        if (!IsWrapped) {
            bubbleWrapNeededShow = true;
            bubbleWrapNeededShowcase.SetActive(true);
        }

        outline.UpdateMaterialProperties();
    }

    /// <summary>
    /// Only the first call has any effect, so the score is divided by three at most once.
    /// </summary>
    public void WasSaved(Vector3 safeZonePoint) {
        if (wasSaved) return;

        wasSaved = true;
        SafeZonePoint = safeZonePoint;
        Score /= 3;
    }
}
