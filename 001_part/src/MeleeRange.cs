/*
 * Keeps a list of the UIMeleeRangeInput objects now inside this object's 2D trigger box and sets
 * each one's in-range status on entry and exit. Both trigger callbacks pass the collider to
 * PlayerMeleeRange, which filters by layer and tag, finds the input through an Enemy's canvas, a
 * Bullet or the collider's own object, then adds or removes it. Awake must run before
 * BoxCollider_Toggle, since it fills bColl.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeleeRange : MonoBehaviour
{
    private Player pScript;
    private BoxCollider2D bColl;
    /// <summary>
    /// Holds each tracked input at most once, in step with the status flag set on it.
    /// </summary>
    private List<UIMeleeRangeInput> listMeleeRangeObj = new List<UIMeleeRangeInput>();

    private void Awake()
    {
        pScript = GetComponentInParent<Player>();
        bColl = GetComponent<BoxCollider2D>();
    }

    public void BoxCollider_Toggle(bool state)
    {
        bColl.enabled = state;
    }

    protected void OnTriggerEnter2D(Collider2D coll)
    {
        PlayerMeleeRange(coll, true);
    }

    protected void OnTriggerExit2D(Collider2D coll)
    {
        PlayerMeleeRange(coll, false);
    }

    private void PlayerMeleeRange(Collider2D coll, bool active)
    {
        // Only the enemy layer, 12 and 27 pass; any other layer is ignored on both enter and exit.
        if (coll.gameObject.layer != (int)LayerList.enemyLayer
            && coll.gameObject.layer != 12
            && coll.gameObject.layer != 27)
        {
            return;
        }
        if (coll.gameObject.layer == (int)LayerList.enemyLayer && !coll.gameObject.CompareTag("Enemy"))
        {
            return;
        }
        if (coll.gameObject.layer == 12 && !coll.gameObject.CompareTag("EnemyBullet"))
        {
            return;
        }

        // An enemy-layer object without an Enemy component leaves this null.
        UIMeleeRangeInput findedObj = null;
        if (coll.gameObject.layer == (int)LayerList.enemyLayer)
        {
            Enemy eScript = coll.gameObject.GetComponent<Enemy>();
            if (eScript != null)
            {
                findedObj = eScript.eCanvas.meleeRangeInput;
            }
        }
        else if (coll.gameObject.layer == 12)
        {
            findedObj = coll.gameObject.GetComponent<Bullet>().meleeRangeInput;
        }
        else if (coll.gameObject.layer == 27)
        {
            findedObj = coll.gameObject.GetComponent<UIMeleeRangeInput>();
        }

        // An input that can't be found ends here, so the list is unchanged.
        if (findedObj == null)
        {
            return;
        }
        if (active)
        {
            PlayerMeleeRange_Add(findedObj);
        }
        else
        {
            PlayerMeleeRange_Remove(findedObj);
        }

    }
    private void PlayerMeleeRange_Add(UIMeleeRangeInput meleeRangeUI)
    {
        // A repeated enter for a tracked input does nothing, so the status turns true only once.
        if (listMeleeRangeObj.Contains(meleeRangeUI) == true)
        {
            return;
        }
        meleeRangeUI.SetMeleeRangeStatusOfPlayer(true);
        listMeleeRangeObj.Add(meleeRangeUI);
    }
    /// <summary>
    /// Public, so callers outside the trigger path can remove an input too; an input not in the
    /// list is ignored.
    /// </summary>
    public void PlayerMeleeRange_Remove(UIMeleeRangeInput meleeRangeUI)
    {
        if (listMeleeRangeObj.Contains(meleeRangeUI) == false)
        {
            return;
        }
        meleeRangeUI.SetMeleeRangeStatusOfPlayer(false);
        listMeleeRangeObj.Remove(meleeRangeUI);
    }
}
