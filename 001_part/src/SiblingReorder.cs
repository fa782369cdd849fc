using UnityEngine;

/// <summary>
/// Moves this object to a place among its siblings, which sets its drawing order in the UI.
/// </summary>
public class SiblingReorder : MonoBehaviour
{
    public void SetIndex(int index)
    {
        transform.SetSiblingIndex(index);
    }
}
