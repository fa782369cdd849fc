/*
 * When a FlyingRobot enemy enters, waits delayTime seconds of scaled time. It then turns the
 * enemy's beam on if the enemy faces the edge this trigger marks, and off otherwise.
 */
using System.Collections;
using UnityEngine;

public class Trigger_EnemyBeamToggle : MonoBehaviour
{
    private string tagToCompare = "Enemy";

    [SerializeField][Range(0, 2)] private float delayTime;
    [SerializeField] private bool onRightEdge;

    private IEnumerator Coroutine_BeamToggle(Enemy eScript)
    {
        if(delayTime > 0)
            yield return new WaitForSeconds(delayTime);

        // Facing is read after the delay. With onRightEdge set, a robot facing right gets
        // Beam_Activate(true) and one facing left gets false; with it clear, the reverse.
        if ( (eScript.IsFacingRight() && onRightEdge) || (!eScript.IsFacingRight() && !onRightEdge) )
        {
            eScript.eBeam.Beam_Activate(true);
        }else
        {
            eScript.eBeam.Beam_Activate(false);
        }
    }

    protected void OnTriggerEnter2D(Collider2D _coll)
    {
        if (_coll.gameObject.CompareTag(tagToCompare))
        {
            Enemy eScript = _coll.gameObject.GetComponent<Enemy>();

            if (eScript == null)
                return;

            if (eScript.type != EnemyType.FlyingRobot)
                return;

            StartCoroutine(Coroutine_BeamToggle(eScript));
        }
    }
}
