/*
 * Singleton HUD element that shows the player's remaining bubble wrap as a number and a fill bar.
 * UpdateValue refreshes both, and the element drifts along a looping path.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BubbleWrapUI : MonoBehaviour
{
    public static BubbleWrapUI instance;

    public TextMeshProUGUI textMeshPro;
    PlayerController playerController;

    [SerializeField] public Image slider;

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
        playerController = PlayerController.Instance;
        slider.fillAmount = playerController.CurrenBubbleWrap / (float) PlayerController.Instance.MaxBubbleWrap;
    }

    public float speed = 1f; // Speed of the side-to-side movement
    public float scaleX = 5f; // X-axis scale factor
    public float scaleY = 2f; // Y-axis scale factor

    private float time = 0f;

    void Update()
    {
        time += Time.deltaTime * speed;
        float x = scaleX * Mathf.Sin(time);
        // Y oscillates twice as fast as X, tracing a figure-eight 2 * scaleX wide; z is left
        // unchanged.
        float y = scaleY * Mathf.Sin(2 * time) / 2;
        transform.position = new(x, y, transform.position.z);
    }

    public void UpdateValue(int value)
    {
        textMeshPro.text = value.ToString();
        print(value / (float) PlayerController.Instance.MaxBubbleWrap);
        // Example: a value of 30 with MaxBubbleWrap 60 fills half the bar; the float cast stops
        // integer division from rounding it down to 0.
        slider.fillAmount = value / (float) PlayerController.Instance.MaxBubbleWrap;
    }
}
