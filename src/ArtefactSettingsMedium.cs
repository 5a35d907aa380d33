/*
 * Singleton holding the values for medium artefacts; a duplicate destroys its whole GameObject in
 * Awake, so the first instance is kept.
 */
using UnityEngine;

public class ArtefactSettingsMedium : ArtefactSettings
{
    public static ArtefactSettingsMedium instance;
    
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
