/*
 * When a Player-tagged collider enters, moves each listed enemy that is neither near this box nor
 * on screen onto the box's level, shows a portal effect for it, makes it search for the player and
 * lets it move. The list comes through the scene controller that Awake finds by tag, so Awake must
 * run before any entry. The box then deactivates itself, so it fires once.
 */
using UnityEngine;

public class EnemySpawnTriggerByLevelEnd : MonoBehaviour
{
    private BoxCollider2D coll;
    private float collHalfSize;

    [HideInInspector] public SceneController sceneScript;

    private void Awake()
    {
        GameObject sceneRef = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneScript = sceneRef.GetComponent<SceneController>();

        coll = GetComponent<BoxCollider2D>();
        // Half the collider width sets both the margin for nearby enemies and the span for new
        // positions.
        collHalfSize = coll.size.x / 2f;
    }

    protected void OnTriggerEnter2D(Collider2D _coll)
    {
        if (_coll.gameObject.CompareTag("Player"))
        {
            for (int i = 0; i < sceneScript.portalScript.enemyCheckListScript.Count; i++)
            {
                if (sceneScript.portalScript.enemyCheckListScript[i] == null)
                    continue;

                Enemy eScript = sceneScript.portalScript.enemyCheckListScript[i];

                if (eScript.exploding)
                    continue;

                // An enemy already inside the box, widened by 5 units on each side and within 3
                // units vertically, stays put. For a box 10 wide at x = 100 that means x in (90,
                // 110).
                if (eScript.transform.position.x > transform.position.x - collHalfSize - 5
                    && eScript.transform.position.x < transform.position.x + collHalfSize + 5
                    && eScript.transform.position.y > transform.position.y - 3
                    && eScript.transform.position.y < transform.position.y + 3)
                    continue;

                Vector3 screenPoint = Camera.main.WorldToViewportPoint(eScript.transform.position);
                if (screenPoint.x > 0 && screenPoint.x < 1 && screenPoint.y > 0 && screenPoint.y < 1)
                    continue;

                //spawn here
                eScript.transform.position = new Vector3(Random.Range(transform.position.x - collHalfSize, transform.position.x + collHalfSize), transform.position.y, eScript.transform.position.z);

                // Only enemies active in the hierarchy get the portal effect, but inactive ones
                // are still moved and set up.
                if (eScript.gameObject.activeInHierarchy)
                    eScript.CreatePortalEffect();

                eScript.eyeScript.SeingPlayer_Set(true);
                eScript.eyeScript.alwaysSearchPlayer = true;

                eScript.SetCanMove(true);
            }

            //disable trigger box
            gameObject.SetActive(false);
        }
    }
}
