// Stand-ins for small third-party pieces: the Reorderable list attribute (SubjectNerd.Utilities), the
// 2DxFX Liquify shader component (_2dxFX_Liquify: its settings are kept, nothing is drawn), the Xbox
// GDK component (Microsoft.Xbox.Gdk), and the HawkeyeExt and Topdown namespaces, which the game's files
// import but take nothing from.
using System;
using UnityEngine;

namespace SubjectNerd.Utilities
{
    /// <summary>Editor attribute that draws a list as reorderable; no effect at run time.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ReorderableAttribute : Attribute
    {
    }
}

/// <summary>The liquify sprite effect: holds its settings.</summary>
public class _2dxFX_Liquify : MonoBehaviour
{
    public bool ActiveUpdate;
    public float TurnToLiquid;
}

namespace Microsoft.Xbox
{
    /// <summary>The GDK's scene component; the game only holds a reference to it.</summary>
    public class Gdk : MonoBehaviour
    {
    }
}

namespace HawkeyeExt
{
    internal static class Placeholder
    {
    }
}

namespace Topdown
{
    internal static class Placeholder
    {
    }
}
