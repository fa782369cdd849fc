// Stand-in for the engine's UI event system namespace (UnityEngine.EventSystems): the game's files only
// import it (Player_CustomControl, UIWeaponInfo) and use none of its types.
namespace UnityEngine.EventSystems
{
    // Makes the namespace exist for the files' using directive; not part of the API.
    internal static class NamespaceMarker
    {
    }
}
