/// <summary>
/// Platform sound kinds; NoSound is 0, so it is the default.
/// </summary>
public enum PlatformSoundType
{
    NoSound = 0,
    Container,
    Train_Fast
}
