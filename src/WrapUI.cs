/*
 * Shows wrapping progress for the artefact being wrapped and lets the player leave wrapping with
 * the ExitWrap input. ArtefactBase.StartWrapping assigns Artefact and activates the panel. The
 * panel hides itself when the artefact reports IsWrapped or when wrapping is cancelled.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class WrapUI : MonoBehaviour
{
    public static WrapUI instance;

    [SerializeField]
    public Image WrapProgressImage;
    [HideInInspector]
    public ArtefactBase Artefact;

    private Controls _controls;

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

        _controls = new();

        _controls.gameplay.ExitWrap.performed += _ => CancelWrapping();
    }
    void Start()
    {
        // Hides the panel after Awake has bound the input; OnDisable then switches that input off
        // until StartWrapping activates the panel again.
        gameObject.SetActive(false);
    }

    public void OnEnable()
    {
        _controls.Enable();
    }
    public void OnDisable()
    {
        _controls.Disable();
    }

    private void Update()
    {
        WrapProgressImage.fillAmount = (float)Artefact.WrappedAmountShow / Artefact.TotalBubbleWrapNeeded;

        if (Artefact.IsWrapped)
        {
            Debug.Log("[DEBUG='WrapGUI'] Finished wrapping, hiding WrapGUI.");
            gameObject.SetActive(false);
        }
    }

    public void CancelWrapping()
    {
        Debug.Log("[DEBUG='WrapGUI'] Canceled wrapping...");
        Artefact.CancelWrapping();
        gameObject.SetActive(false);
    }
}
