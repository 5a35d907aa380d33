/*
 * When the avatar enters this trigger, the level ends as an escape: controls stop, LevelLoop runs
 * its end sequence and the camera targets center.
 */
using UnityEngine;
using UnityEngine.Events;

public class Exit : MonoBehaviour
{
    [SerializeField] private Transform center;

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.layer == (int) Layers.Avatar)
        {
            PlayerController.Instance.DisableControls();
            LevelLoop.instance.Escaped();
            CameraFollower.Instance.SetTarget(center);
        }
    }
}
