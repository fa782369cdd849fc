using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Point on a character that effects are attached to, so they move with it. Attached effects are
/// let go when the character is disabled, so they are not switched off or pooled with it.
/// </summary>
public class EffectOnChar : MonoBehaviour
{
    List<GameObject> listDetachOnDisable = new List<GameObject>();

    void OnDisable()
    {
        Detach_AllEffects();
    }

    /// <summary>
    /// Parents the effect here, keeping its world position, until it is detached.
    /// </summary>
    public void Add_DetachOnDisable(GameObject effect)
    {
        if (effect == null)
        {
            return;
        }

        effect.transform.SetParent(transform, true);
        if (!listDetachOnDisable.Contains(effect))
        {
            listDetachOnDisable.Add(effect);
        }
    }

    /// <summary>
    /// Unparents every attached effect that is still a child here; effects moved elsewhere in the
    /// meantime, for example back to their pool, are left where they are.
    /// </summary>
    public void Detach_AllEffects()
    {
        foreach (GameObject effect in listDetachOnDisable)
        {
            if (effect != null && effect.transform.parent == transform)
            {
                effect.transform.SetParent(null, true);
            }
        }
        listDetachOnDisable.Clear();
    }
}
