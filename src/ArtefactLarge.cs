/// <summary>
/// Large artefact that takes its values from the large settings singleton.
/// </summary>
public class ArtefactLarge : ArtefactBase
{
    protected override void Start()
    {
        _settings = ArtefactSettingsLarge.instance;
        base.Start();
    }
}
