/*
 * Singleton holding the values for small artefacts; a duplicate destroys its whole GameObject in
 * Awake, so the first instance is kept.
 */
using UnityEngine;

public class ArtefactSettingsSmall : ArtefactSettings
{
    public static ArtefactSettingsSmall instance;
    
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
