/*
 * Singleton holding the values for large artefacts; a duplicate destroys its whole GameObject in
 * Awake, so the first instance is kept.
 */
using UnityEngine;

public class ArtefactSettingsLarge : ArtefactSettings
{
    public static ArtefactSettingsLarge instance;

    void Awake()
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
}
