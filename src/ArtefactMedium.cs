/// <summary>
/// Medium artefact that takes its values from the medium settings singleton.
/// </summary>
public class ArtefactMedium : ArtefactBase
{
    protected override void Start()
    {
        _settings = ArtefactSettingsMedium.instance;
        base.Start();
    }
}
