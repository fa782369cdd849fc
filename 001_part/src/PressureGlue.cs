/*
 * PressureGlue tracks the enemies and the player currently inside its trigger and registers them
 * as invincible with the linked Killzone while they stay there. An entering enemy must be on
 * enemyLayer, carry the "Enemy" tag and an Enemy component. It is added to listEnemy once and
 * re-parented under this object's parent; leaving reverses both steps. The player is tracked with
 * the playerOnGlue flag instead of the list. OnDisable releases every tracked enemy and the
 * player.
 */
using System.Collections.Generic;
using UnityEngine;

public class PressureGlue : MonoBehaviour {
    #region Fields

    [SerializeField] Killzone killzone;

    /// <summary>
    /// Holds no duplicates because AddObj checks Contains first.
    /// </summary>
    [HideInInspector] public List<Enemy> listEnemy;
    [HideInInspector] public bool playerOnGlue;
    
    [HideInInspector] public SceneController sceneScript;


    #endregion

    #region CORE LOGIC
    #region Monobehaviour Methods

    void Awake()
    {
        GameObject g = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneScript = g.GetComponent<SceneController>();

        listEnemy = new List<Enemy>();
    }

    void OnDisable()
    {
        RemoveAllObjCompletely();
    }

    #endregion

    #region Other Methods

    /// <summary>
    /// A null argument stands for the player. It returns true only when a new enemy is added; the
    /// player path always returns false.
    /// </summary>
    bool AddObj(Enemy enemy = null)
    {
        if(enemy != null)
        {
            if(!listEnemy.Contains(enemy))
            {
                listEnemy.Add(enemy);
                // Enemies are re-parented to the glue's parent, not to the glue itself.
                enemy.SetParent(transform.parent);
                killzone.AddToInvincible(enemy.gameObject);
                return true;
            }
        }else{
            // The player path has no duplicate check, so AddToInvincible runs again on every
            // player enter.
            killzone.AddToInvincible(sceneScript.player);
            playerOnGlue = true;
        }
        return false;
    }

    bool RemoveObj(Enemy enemy = null)
    {
        if(enemy != null)
        {
            if(listEnemy.Contains(enemy))
            {
                listEnemy.Remove(enemy);
                enemy.FreeFromParent();
                killzone.RemoveFromInvincible(enemy.gameObject);
                return true;
            }
        }else{
            killzone.RemoveFromInvincible(sceneScript.player);
            playerOnGlue = false;
        }
        return false;
    }

    public void RemoveAllObjCompletely()
    {
        // Iterating backward keeps indices valid while RemoveObj shrinks the list; with 3 enemies
        // it visits 2, 1, 0.
        for(int i = listEnemy.Count-1; i >= 0; i--)
        {
            RemoveObj(listEnemy[i]);
        }
        // The player is removed even if playerOnGlue was already false.
        RemoveObj(null);
    }

    #endregion
    #endregion

    #region VOID EVENT SYSTEM
    #region On Trigger Methods

    protected void OnTriggerEnter2D(Collider2D _coll)
    {
        if(_coll.gameObject.layer == (int)LayerList.enemyLayer)
        {
            if(_coll.CompareTag("Enemy"))
            {
                Enemy enemy = _coll.GetComponent<Enemy>();
                if(enemy != null)
                {
                    AddObj(enemy);
                    return;
                }
            }
            
        }else if(_coll.gameObject.layer == (int)LayerList.playerLayer){
            // Only colliders tagged "Player" on playerLayer count as the player.
            if(_coll.CompareTag("Player")) AddObj();
        }
    }

    protected void OnTriggerExit2D(Collider2D _coll)
    {
        if(_coll.gameObject.layer == (int)LayerList.enemyLayer)
        {
            if(_coll.CompareTag("Enemy"))
            {
                Enemy enemy = _coll.GetComponent<Enemy>();
                if(enemy != null)
                {
                    RemoveObj(enemy);
                    return;
                }
            }
        }else if(_coll.gameObject.layer == (int)LayerList.playerLayer){
            if(_coll.CompareTag("Player")) RemoveObj();
        }
    }

    #endregion
    #endregion
}
