using UnityEngine;

/// <summary>
/// Keeps the camera at a fixed offset from its target, shaken during a tremor.
/// </summary>
public class CameraFollower : MonoBehaviour
{
    public static CameraFollower Instance;

    [SerializeField] private Vector3 offset;

    private Transform target;
    private float shakeStrength;
    private float shakeTimeLeft;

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

    public void SetTarget(Transform newTarget)
    {
        target = newTarget;
    }

    /// <summary>
    /// Shakes the camera by up to strength units for duration seconds.
    /// </summary>
    public void StartShake(int duration, float strength)
    {
        shakeTimeLeft = duration;
        shakeStrength = strength;
    }

    /// <summary>
    /// Follows after every Update, once the target has moved for this frame.
    /// </summary>
    private void LateUpdate()
    {
        if (target == null) return;

        Vector3 shake = Vector3.zero;
        if (shakeTimeLeft > 0)
        {
            shakeTimeLeft -= Time.deltaTime;
            Vector2 random = Random.insideUnitCircle;
            shake = new Vector3(random.x, random.y, 0) * shakeStrength;
        }

        transform.position = target.position + offset + shake;
    }
}
