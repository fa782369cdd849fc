/*
 * Runs an enemy's beam that builds up and then deals damage to the player inside it, while healing
 * other enemies that stand in it, except the FlyingRobot type. The active flag drives the sprite
 * and the trigger collider. Trigger enter and exit start and stop a single damage coroutine for
 * the player and one heal coroutine per enemy, tracked in dicOnBeamObj. Looping FMOD sounds follow
 * each state, and turning the beam off stops the coroutines and all three sounds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyBeam : MonoBehaviour
{
    [Header("Active")]
    [SerializeField] bool deactiveOnStart = false;

    /// <summary>
    /// damage is applied to the player each time the build-up reaches 100%.
    /// </summary>
    [Header("Detail")]
    [SerializeField] private float damage;
    /// <summary>
    /// Health given to an enemy on each heal tick.
    /// </summary>
    [SerializeField] private float healthIncrease;
    /// <summary>
    /// Seconds for one full damage build-up, and also the interval between heal ticks.
    /// </summary>
    [Range(0.01f, 1f)] public float rateOfBeamTime;

    /// <summary>
    /// Build-up progress from 0 to 100, reset after each hit.
    /// </summary>
    [HideInInspector] public float damagePercentageToPlayer;

    bool active = true;

    private Enemy eScript;

    SpriteRenderer sRenderer;
    BoxCollider2D coll;

    List<Enemy> listEnemy = new List<Enemy>();


    Coroutine coroutine_BeamDamage;

    /// <summary>
    /// Maps each healed enemy object to its heal coroutine; the count decides when the heal loop
    /// sound starts and stops.
    /// </summary>
    Dictionary<GameObject, Coroutine> dicOnBeamObj = new Dictionary<GameObject, Coroutine>();


    FMOD.Studio.EventInstance soundInstance_BeamLoop, soundInstance_DamageLoop, soundInstance_HealthLoop;

    SceneController sceneController;

    public void Awake()
    {
        // The SceneController is looked up on the object tagged MainCameraParent.
        if (sceneController == null)
        {
            var cameraParent = GameObject.FindGameObjectWithTag("MainCameraParent");
            sceneController = cameraParent.GetComponent<SceneController>();
        }

        eScript = GetComponentInParent<Enemy>();

        sRenderer = GetComponent<SpriteRenderer>();
        coll = GetComponent<BoxCollider2D>();
    }

    private void OnEnable()
    {
        if (sceneController == null)
        {
            var cameraParent = GameObject.FindGameObjectWithTag("MainCameraParent");
            sceneController = cameraParent.GetComponent<SceneController>();
        }


        // The starting state is applied again on every enable.
        if (deactiveOnStart)
            Beam_Activate(false);

        else
            Beam_Activate(true);
    }

    /// <summary>
    /// Only the sounds are stopped here.
    /// </summary>
    private void OnDisable()
    {
        sceneController.Get_SoundController().StopEventInstance(soundInstance_BeamLoop);
        sceneController.Get_SoundController().StopEventInstance(soundInstance_DamageLoop);
        sceneController.Get_SoundController().StopEventInstance(soundInstance_HealthLoop);
    }

    public bool Get_BeamActive()
    {
        return active;
    }

    public void Beam_Toggle()
    {
        active = !active;
        Beam_Activate(active);
    }

    public void Beam_Activate(bool state)
    {
        active = state;

        sRenderer.enabled = active;
        coll.enabled = active;

        // Each activation starts a new beam loop sound instance.
        if (active)
            soundInstance_BeamLoop = sceneController.Get_SoundController().Play_EnemyFlyingRobot_Laser(eScript.soundParent.gameObject);

        else
        {
            StopAll_OnBeamCoroutines();

            sceneController.Get_SoundController().StopEventInstance(soundInstance_BeamLoop);
            sceneController.Get_SoundController().StopEventInstance(soundInstance_DamageLoop);
            sceneController.Get_SoundController().StopEventInstance(soundInstance_HealthLoop);
        }
    }

    void BeamDamage_Stop()
    {
        if (coroutine_BeamDamage == null)
            return;

        StopCoroutine(coroutine_BeamDamage);
        coroutine_BeamDamage = null;

        sceneController.soundScript.StopEventInstance(soundInstance_DamageLoop);
    }

    /// <summary>
    /// Example with a rateOfBeamTime of 0.5: progress passes 25% after about 0.125 s, which removes
    /// a disguise, and reaches 100% at 0.5 s, dealing damage and restarting from 0. After a
    /// cinematic, only one frame's time is added, so the cinematic itself does not count.
    /// </summary>
    IEnumerator Coroutine_BeamDamage(Player pScript)
    {
        pScript.pAnim.Beam_Add(this);

        soundInstance_DamageLoop = sceneController.soundScript.Play_EnemyFlyingRobot_LaserDamageLoop(eScript.soundParent.gameObject);

        float totalTime = 0f;

        while (true)
        {
            if (sceneController.cinematicController.inCinematic)
                yield return new WaitUntil(() => !sceneController.cinematicController.inCinematic);

            yield return null;

            totalTime += Time.deltaTime;

            damagePercentageToPlayer = (totalTime / rateOfBeamTime) * 100;

            // This runs every frame above 25%, but it acts only while the player is disguised.
            if (damagePercentageToPlayer > 25f && pScript.pAnim.disguised) //if disguised, disable
            {
                pScript.pAnim.Disguise_Disable();

                sceneController.soundScript.Play_EnemyFlyingRobot_RevealPlayer(pScript.transform.position);
            }

            if (damagePercentageToPlayer >= 100f)
            {
                damagePercentageToPlayer = 100f;

                totalTime = 0f;

                pScript.Damage(damage, DamageType.Default);
                pScript.HitMelee(eScript.gameObject, damage, false, true);
            }
        }
    }

    void BeamHealth_Start(GameObject obj, Enemy eScriptInBeam)
    {
        // Dictionary.Add throws on a duplicate key, so the caller checks ContainsKey first.
        dicOnBeamObj.Add(obj, StartCoroutine(Coroutine_BeamHealth(eScriptInBeam)));

        if (dicOnBeamObj.Count == 1)
        {
            sceneController.soundScript.Play_EnemyFlyingRobot_HealthStart(transform.position);

            soundInstance_HealthLoop = sceneController.soundScript.Play_EnemyFlyingRobot_HealthLoop(eScript.soundParent.gameObject);
        }
    }

    /// <summary>
    /// Heals at once on entry, then every rateOfBeamTime seconds until stopped.
    /// </summary>
    IEnumerator Coroutine_BeamHealth(Enemy eScriptInBeam)
    {
        while (true)
        {
            eScriptInBeam.GainHealth(healthIncrease);

            yield return new WaitForSeconds(rateOfBeamTime);
        }
    }

    //Colliding
    protected void OnTriggerEnter2D(Collider2D _coll)
    {
        if (_coll.gameObject.layer == 25) //Player Layer
        {
            // Colliders sit on a child object; the parent is the character itself.
            GameObject player = _coll.transform.parent.gameObject;

            if (coroutine_BeamDamage == null)
                coroutine_BeamDamage = StartCoroutine(Coroutine_BeamDamage(player.GetComponent<Player>()));
        }
        else if (_coll.gameObject.layer == 26) //Enemy Layer
        {
            GameObject enemy = _coll.transform.parent.gameObject;

            // Goes up one more level for enemies whose collider sits under a child named "Holder".
            if (enemy.name == "Holder")
                enemy = enemy.transform.parent.gameObject;

            if (!dicOnBeamObj.ContainsKey(enemy))
            {
                Enemy enemyInBeam = enemy.GetComponent<Enemy>();

                if (enemyInBeam != null && enemyInBeam.type != EnemyType.FlyingRobot)
                    BeamHealth_Start(enemy, enemyInBeam);
            }
        }
    }

    protected void OnTriggerExit2D(Collider2D _coll)
    {
        if (_coll.gameObject.layer == 25 || _coll.gameObject.layer == 26) //Player or Enemy Layer
        {
            GameObject go = _coll.transform.parent.gameObject;

            if (go.name == "Holder")
                go = go.transform.parent.gameObject;

            if (dicOnBeamObj.ContainsKey(go))
            {
                StopCoroutine(dicOnBeamObj[go]);
                dicOnBeamObj[go] = null;
                dicOnBeamObj.Remove(go);

                // The heal finish sound plays when the last healed enemy leaves.
                if (dicOnBeamObj.Count <= 0)
                {
                    sceneController.soundScript.Play_EnemyFlyingRobot_HealthFinish(transform.position);

                    sceneController.soundScript.StopEventInstance(soundInstance_HealthLoop);
                }
            }

            if (_coll.gameObject.layer == 25)
            {
                BeamDamage_Stop();

                eScript.pScript.pAnim.Beam_Remove(this);
            }
        }
    }

    private void StopAll_OnBeamCoroutines()
    {
        // Iterates over a copy, because removing from a Dictionary while enumerating it throws.
        foreach (var pair in new List<KeyValuePair<GameObject, Coroutine>>(dicOnBeamObj))
        {
            var key = pair.Key;
            var value = pair.Value;

            StopCoroutine(value);
            dicOnBeamObj[key] = null;
            dicOnBeamObj.Remove(key);
        }

        BeamDamage_Stop();
    }
}
