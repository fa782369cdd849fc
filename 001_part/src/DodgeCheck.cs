/********************************************************************
 purpose:	Checks for preventing Enemy from dodging into walls
*********************************************************************/
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;



/// <summary>
/// Keeps a list of overlapping trigger colliders on layer 15, which the trigger callbacks add to
/// and remove from. IsDodgeRestricted reports whether any are listed. OnDodge_WallCheck starts a
/// per-frame loop that stops the parent Enemy's dodge when one of them comes close.
/// </summary>
public class DodgeCheck : MonoBehaviour
{
    private Enemy eScript;
    private void SetInitials()
    {
        // Finds the parent Enemy once, and later calls return early.
        if (eScript != null) return;
        eScript = GetComponentInParent<Enemy>();
    }

    private List<Collider2D> wallOnContact = new List<Collider2D>();

    public bool IsDodgeRestricted()
    {
        return wallOnContact.Count > 0;
    }

    public void OnDodge_WallCheck()
    {
        StartCoroutine(Coroutine_OnDodge_WallCheck());
    }
    IEnumerator Coroutine_OnDodge_WallCheck()
    {
        yield return null;
        SetInitials();

        while (eScript.dodgeMove)
        {

            foreach (Collider2D c in wallOnContact)
            {
                // Only the x positions go to the helper, and a result of 2 or less cancels the
                // dodge.
                if (HelperFunctions.GetDistance(eScript.transform.position.x, c.transform.position.x) <= 2f)
                {
                    eScript.DodgeCancel();
                    eScript.SharpStop(true, true, false);
                    // Ends the coroutine after the first close collider so the cancel and stop run
                    // once.
                    yield break;
                }

            }

            yield return null;
        }


    }

    void OnTriggerEnter2D(Collider2D _coll)
    {
        if (_coll.gameObject.layer == 15)
        {
            // The Contains check keeps each collider in the list only once.
            if (!wallOnContact.Contains(_coll)) wallOnContact.Add(_coll);
        }
    }
    void OnTriggerExit2D(Collider2D _coll)
    {
        if (_coll.gameObject.layer == 15)
        {
            if (wallOnContact.Contains(_coll)) wallOnContact.Remove(_coll);
        }
    }
}
