/*
 * Reacts to projectile-layer colliders that enter this trigger: a tagged projectile button fires
 * its linked objects, and a tagged electric cable is cut in the facing direction.
 */
using UnityEngine;

public class InteractableObj : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D _coll)
    {
        int collLayer = _coll.gameObject.layer;
        string collObjTag = _coll.gameObject.tag;

        // The facing comes from the sign of the x scale: 1 normally and -1 when the object is
        // mirrored.
        int direction = 1;
        if (transform.localScale.x < 0f)
        {
            direction = -1;
        }

        if (collLayer == 17) // Projectile
        {
            if (_coll.CompareTag("ProjectileButton"))
            {
                ProjectileButton projButtonScript = _coll.GetComponent<ProjectileButton>();
                if (projButtonScript != null)
                {
                    projButtonScript.ActivateLinkedObjs();
                }
            }
            else if (_coll.CompareTag("ElectricCable"))
            {
                _coll.GetComponent<ElectricCable>().CutCable(direction);
            }
        }
    }
}
