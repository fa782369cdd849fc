/*
 * Sizes its box trigger from the camera's pixel dimensions and, while the scene controller reports
 * enemies waiting for an alert, collects each distinct Enemy-tagged object that enters it.
 */
using System.Collections;
using UnityEngine;

public class CamTrigger : MonoBehaviour
{
    public float beforeAlertTime;

    private ArrayList enemyList;

    // dont touch
    private Coroutine alertCoroutine;

    private SceneController sceneScript;

    private BoxCollider2D bColl;

    private void Awake()
    {
        // SceneController is read from the parent object, so this trigger must sit directly under
        // it.
        GameObject gameObj = this.transform.parent.gameObject;
        sceneScript = gameObj.GetComponent<SceneController>();

        bColl = GetComponent<BoxCollider2D>();

        enemyList = new ArrayList();
    }

    private void Start()
    {
        AdjustTriggerSize();
    }

    public void AdjustTriggerSize()
    {
        // Both sides scale linearly with pixel size and UnitsSize: for example, 1920 px ×
        // UnitsSize 1 × 0.00093 gives about 1.79 units wide.
        bColl.size = new Vector2(sceneScript.cam.pixelWidth * sceneScript.main.UnitsSize * 0.00093f, sceneScript.cam.pixelHeight * sceneScript.main.UnitsSize * 0.00093f);
    }

    protected void OnTriggerEnter2D(Collider2D coll)
    {
        if (sceneScript.enemiesWaitingAlert)
        {
            if (coll.gameObject.CompareTag("Enemy"))
            {
                // Contains check keeps each enemy in the list once, even if it leaves and enters
                // again.
                if (!enemyList.Contains(coll.gameObject))
                {
                    enemyList.Add(coll.gameObject);
                }
            }
        }
    }
}
