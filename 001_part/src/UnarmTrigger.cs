/*
 * On the first Player-tagged entry, disables its collider and calls BeforeEnterCinematic on the
 * scene controller's player. References are fetched on every enable, but enterTimes is never
 * reset, so the call happens at most once per instance.
 */
using UnityEngine;

public class UnarmTrigger : MonoBehaviour
{
    private int enterTimes = 0;

    private SceneController sceneScript;

    private BoxCollider2D bColl;

    private void OnEnable()
    {
        GameObject ssRef = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneScript = ssRef.GetComponent<SceneController>();

        bColl = GetComponent<BoxCollider2D>();
    }

    protected void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.CompareTag("Player"))
        {
            bColl.enabled = false;

            enterTimes++;
            if (enterTimes <= 1)
            {
                sceneScript.pScript.BeforeEnterCinematic();
            }
        }
    }
}
