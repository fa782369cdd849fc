// Stand-in for the engine's video module (UnityEngine.Video): the player holds its clip; nothing plays.
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
    }

    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;
    }
}
