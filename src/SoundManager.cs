using UnityEngine;

/// <summary>
/// Holds the game's clips: a random crash for a breaking artefact, a random soft one for a wrapped
/// artefact, and the tremor.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;

    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip tremor;
    [SerializeField] private AudioClip[] crashes;
    [SerializeField] private AudioClip[] nonBreakCrashes;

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

    public AudioClip GetRandomCrash()
    {
        return crashes[Random.Range(0, crashes.Length)];
    }

    public AudioClip GetRandomNonBreakCrash()
    {
        return nonBreakCrashes[Random.Range(0, nonBreakCrashes.Length)];
    }

    public void PlayTremor()
    {
        audioSource.PlayOneShot(tremor);
    }
}
