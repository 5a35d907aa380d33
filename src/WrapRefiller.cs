/*
 * Keeps a refill point's outline in step with the player's bubble wrap: hidden while the supply is
 * full, white otherwise, and yellow while highlighted.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class WrapRefiller : MonoBehaviour
{
    public int amountToRefill;

    // Outline effect
    [SerializeField]
    private Outline outline;

    protected void Awake()
    {
        outline.OutlineColor = Color.white;
        outline.OutlineWidth = 10;
    }


    /// <summary>
    /// Highlighting is skipped at full supply, and Update sets the color back to white every frame.
    /// </summary>
    public void Highlight()
    {
        if (PlayerController.Instance.CurrenBubbleWrap == PlayerController.Instance.MaxBubbleWrap) return;

        outline.OutlineColor = Color.yellow;

        outline.UpdateMaterialProperties();
    }
    private void Update()
    {
        if (PlayerController.Instance.CurrenBubbleWrap == PlayerController.Instance.MaxBubbleWrap)
        {
            outline.enabled = false;
        }
        else
        {
            outline.enabled = true;
            outline.OutlineColor = Color.white;
        }

        outline.UpdateMaterialProperties();
    }
}
