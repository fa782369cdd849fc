/*
 * Reacts to collisions from player- or enemy-layer bodies: the player is knocked away with the
 * configured force and an electric sound, while an enemy gets an electric effect, blast damage, a
 * forced launch and delayed destruction.
 */
using UnityEngine;

public class BoxWithForce : MonoBehaviour
{
    public Vector2 force = Vector2.zero;

    private SceneController sceneController;

    private void Start()
    {
        // Get controller
        GameObject mainCameraParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = mainCameraParent.GetComponent<SceneController>();
    }

    private void OnCollisionEnter2D(Collision2D _coll)
    {
        int collgameObjLayer = _coll.gameObject.layer;
        if (collgameObjLayer != (int)LayerList.playerLayer && collgameObjLayer != (int)LayerList.enemyLayer) { return; }

        // Matched by name, so a player-layer object with another name falls through to the Enemy
        // lookup and is ignored if it has no Enemy component.
        if (_coll.gameObject.name == "Player")
        {
            // Only when the box lies to the right of the player.
            if (transform.position.x > _coll.gameObject.transform.position.x)
            {
                _coll.gameObject.GetComponent<Player>().FlyToDeath(force, gameObject);
                sceneController.soundScript.PlayPlayerDamaged_Electric(_coll.transform.position);
            }
        }
        else
        {
            Enemy enemy = _coll.gameObject.GetComponent<Enemy>();
            if (enemy != null)
            {
				GameObject effectForCharObj = enemy.sceneController.objectPool.GetObj_Effect(EffectType.ElectricHit, 1, enemy.effectOnChar.transform.position.x, enemy.effectOnChar.transform.position.y, -5.9f);
				enemy.effectOnChar.Add_DetachOnDisable(effectForCharObj);

				enemy.BlastDamage(1f, transform.position, Vector2.zero, false, true);
                
                // Velocity is zeroed before the impulse so the resulting launch depends only on
                // the configured force and the enemy's mass, not its prior motion.
                enemy.rBody.velocity = Vector2.zero;
                enemy.controlEnabled = false;
                enemy.rBody.AddForce(force, ForceMode2D.Impulse);

                enemy.eCanvas.ObstacleFlyEffect();
                enemy.deathByFalling = true;

                enemy.DestroyWithDelay(1f);

                // Play sound
                sceneController.soundScript.Play_EnemyDamaged_Electric(_coll.transform.position);
            }
        }
    }
}
