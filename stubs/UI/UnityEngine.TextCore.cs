// Stand-in for the engine's text core namespace (UnityEngine.TextCore): the game's files only import it
// (UIMenuTabItem) and use none of its types.
namespace UnityEngine.TextCore
{
    // Makes the namespace exist for the files' using directive; not part of the API.
    internal static class NamespaceMarker
    {
    }
}
