/// <summary>
/// Small artefact that takes its values from the small settings singleton.
/// </summary>
public class ArtefactSmall : ArtefactBase
{
    protected override void Start()
    {
        _settings = ArtefactSettingsSmall.instance;
        base.Start();
    }
}
