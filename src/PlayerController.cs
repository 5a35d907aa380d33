using UnityEngine;

/// <summary>
/// The avatar and its bubble wrap. It is the player code that highlights the artefact or wrap
/// station it stands at every frame and acts on it with Interact; while wrapping, Interact belongs
/// to the QTE.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public static PlayerController Instance;

    [SerializeField] public float BubbleWrapSpeed;
    [SerializeField] public int CurrenBubbleWrap;
    [SerializeField] public int MaxBubbleWrap;

    private Controls _controls;
    private ArtefactBase artefact;
    private WrapRefiller refiller;
    private bool isWrapping;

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

        _controls = new();
        _controls.gameplay.Interact.performed += _ => Interact();
    }

    public void OnEnable()
    {
        _controls.Enable();
    }
    public void OnDisable()
    {
        _controls.Disable();
    }

    /// <summary>
    /// Runs after every Update, since the artefacts and the wrap station reset their highlight in
    /// theirs.
    /// </summary>
    private void LateUpdate()
    {
        if (artefact != null) artefact.Highlight();
        if (refiller != null) refiller.Highlight();
    }

    private void Interact()
    {
        if (isWrapping) return;

        if (artefact != null && !artefact.IsWrapped && CurrenBubbleWrap > 0)
        {
            isWrapping = true;
            artefact.StartWrapping();
        }
        else if (refiller != null)
        {
            CurrenBubbleWrap = Mathf.Min(CurrenBubbleWrap + refiller.amountToRefill, MaxBubbleWrap);
            BubbleWrapUI.instance.UpdateValue(CurrenBubbleWrap);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        artefact = other.GetComponentInParent<ArtefactBase>();
        refiller = other.GetComponentInParent<WrapRefiller>();
    }

    void OnTriggerExit(Collider other)
    {
        if (other.GetComponentInParent<ArtefactBase>() == artefact) artefact = null;
        if (other.GetComponentInParent<WrapRefiller>() == refiller) refiller = null;
    }

    /// <summary>
    /// Takes wrap off the count, never below zero, and shows the new count.
    /// </summary>
    public void SpendWrap(int amount)
    {
        CurrenBubbleWrap = Mathf.Max(CurrenBubbleWrap - amount, 0);
        BubbleWrapUI.instance.UpdateValue(CurrenBubbleWrap);
    }

    public void WrappingDone()
    {
        isWrapping = false;
    }

    public void DisableControls()
    {
        _controls.Disable();
    }

    /// <summary>
    /// Called when the time runs out; LevelLoop has set died, so LevelFail zeroes the score.
    /// </summary>
    public void Die()
    {
        DisableControls();
        LevelLoop.instance.LevelFail();
    }
}
