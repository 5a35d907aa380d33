/*
 * Runs the timing minigame during wrapping. A slider value bounces between 0 and 1, and an
 * Interact press inside the current hit window gives the wrapped artefact a quick-time reduction.
 * A miss hides the handle and zone and ignores input for one second. After every press, hit or
 * miss, the window moves to a new random spot.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class WrappingQTE : MonoBehaviour
{
    private Controls _controls;

    public Slider Slider;
    public bool IsAscending = true;
    public WrapUI parent;

    [SerializeField]
    public float MinHitValue;
    [SerializeField]
    public float MaxHitValue;
    [SerializeField]
    public float Speed;

    protected bool isDisabled = false;
    private Coroutine hiding;

    public GameObject ActiveZone;
    public GameObject Handle;
    public float SliderWidth;

    private void Awake()
    {
        _controls = new();
        _controls.gameplay.Interact.performed += _ => Hit();
        Slider = GetComponent<Slider>();
    }

    public void OnEnable()
    {
        if (hiding != null) StopCoroutine(hiding);
        _controls.Enable();
    }
    public void OnDisable()
    {
        _controls.Disable();
        // Resetting here undoes a hide that was cut short by deactivation, since Unity stops the
        // object's coroutines then.
        isDisabled = false;
        Handle.SetActive(true);
        ActiveZone.SetActive(true);
    }

    void Update()
    {
        if (isDisabled) return;

        // Determine direction of slider
        if(IsAscending) Slider.value += Time.deltaTime * Speed;
        else Slider.value -= Time.deltaTime * Speed;

        // Change direction
        if (Slider.value <= 0) IsAscending = true;
        if (Slider.value >= 1) IsAscending = false;
    }

    public void Hit()
    {
        if (isDisabled) return;

        Debug.Log($"[DEBUG='QTE'] Hit on {Slider.value} while Min: {MinHitValue}, Max: {MaxHitValue}");
        // Both bounds are exclusive, so a press exactly on an edge counts as a miss.
        if (Slider.value > MinHitValue && Slider.value < MaxHitValue)
        {
            Debug.Log($"[DEBUG='QTE'] Successful hit, speeding up by {parent.Artefact.QuicktimeEventReduceAmount}");
            parent.Artefact.CompletedQuickTimeEvent();
        }
        else
        {
            hiding = StartCoroutine(nameof(HideQTE));
            Debug.Log($"[DEBUG='QTE'] Failed QTE!");
        }

        ChangeHitZone();
    }
    private void ChangeHitZone()
    {
        int val = Random.Range(10, 90);

        // val lies in 10..89; val 30 gives a window from 0.2 to 0.4 and moves the zone to x = (30
        // - 50) * 6.25 = -125.
        MinHitValue = val * 0.01f - 0.1f;
        MaxHitValue = val * 0.01f + 0.1f;

        ActiveZone.transform.localPosition = new Vector3((val-50) * 6.25f, 0, 0);
        
        Debug.Log($"[DEBUG='QTE'] Changed QTE to hit zone {val}, Min: {MinHitValue}, Max: {MaxHitValue}");
    }

    IEnumerator HideQTE()
    {
        // Disable the zones.
        Handle.SetActive(false);
        ActiveZone.SetActive(false);
        isDisabled = true;
        yield return new WaitForSeconds(1);
        // Enable the zones again.
        isDisabled = false;
        Handle.SetActive(true);
        ActiveZone.SetActive(true);
    }
}
