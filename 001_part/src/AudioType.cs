/// <summary>
/// Volume channels. The audio settings save keys its volumes by these values, so they keep their
/// numbers.
/// </summary>
public enum AudioType
{
    Master,
    Music,
    SFX,
    Ambient
}
