/*
 * Registers this zone with the player's boomerang controller as a boosted zone while a
 * Player-tagged collider is inside its trigger, and unregisters it when that collider leaves.
 */
using UnityEngine;

public class BoomerangCooldownZone : MonoBehaviour
{
    private string tagToCompare = "Player";
    /// <summary>
    /// Set on registration and cleared on removal, so a second Player collider entering cannot add
    /// the zone twice, and an exit is ignored unless the zone was added.
    /// </summary>
    private bool active;


    private BoxCollider2D coll;
    private SceneController sceneController;

    private void Awake()
    {
        // Requires an object tagged MainCameraParent that carries a SceneController when Awake
        // runs.
        GameObject gameObj = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = gameObj.GetComponent<SceneController>();

        coll = GetComponent<BoxCollider2D>();
    }

    protected void OnTriggerEnter2D(Collider2D _coll)
    {
        if(active)
        {
            return;
        }
        if (!_coll.gameObject.CompareTag(tagToCompare))
        {
            return;
        }
        sceneController.pScript.boomerangController.AddToBoostedZone(this);
        active = true;
    }
    protected void OnTriggerExit2D(Collider2D _coll)
    {
        if (!active)
        {
            return;
        }
        if (!_coll.gameObject.CompareTag(tagToCompare))
        {
            return;
        }
        sceneController.pScript.boomerangController.RemoveFromBoostedZone(this);
        active = false;
    }
}
