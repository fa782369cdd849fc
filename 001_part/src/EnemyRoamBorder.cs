/*
 * When the parent enemy's own collider enters this trigger while it can roam, and its scale sign
 * matches the side set by left, the enemy is set to wait roamWaitBeforeTurnCool and then flip.
 */
using UnityEngine;


public class EnemyRoamBorder : MonoBehaviour
{
    private Enemy eScript;

    public bool left;

    void Awake()
    {
        eScript = GetComponentInParent<Enemy>();
    }
    private void OnTriggerEnter2D(Collider2D _coll)
    {
        if (_coll.gameObject == transform.parent.gameObject && eScript.canRoam == true)
        {
            if ((left == true && eScript.sRenderer.transform.localScale.x < 0) || (left == false && eScript.transform.localScale.x > 0))
            {
                eScript.roamWaitBeforeTurnCoolCur = eScript.roamWaitBeforeTurnCool;
                eScript.flipBeforeRoam = true;
            }
        }
    }
}
