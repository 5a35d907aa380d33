/*
 * Base for per-size tuning values that each artefact copies in SetValues.
 */
using UnityEngine;

public abstract class ArtefactSettings : MonoBehaviour
{
    [SerializeField] public int Score;
    [SerializeField] public int TotalBubbleWrapNeeded;
    [SerializeField] public int QuicktimeEventReduceAmount;
}
