/*
 * Drives a pooled visual effect's lifetime, animation triggers and sounds. When it is enabled with
 * a positive returnToPoolTimeAfterEnabled, it schedules its own return to the object pool.
 * ToObjectPool cancels that schedule and hands the object back under its effect type, or under its
 * blood type when the effect type is NoEffect, or otherwise just deactivates it. Sounds go through
 * the SceneController found by the MainCameraParent tag in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectAnimation : MonoBehaviour {

    [Header("Type")]
    [SerializeField] EffectType effectType = EffectType.NoEffect;
    [Header("Details")]
    [SerializeField] bool dontReturnToObjectPool;
    [SerializeField] BloodEffectType bloodEffectType;

    [Header("Timing")]
    [SerializeField] [Range(0, 10)] float returnToPoolTimeAfterEnabled;

    [Header("Sound")]
    [SerializeField] SoundParent soundParent;
    [SerializeField] bool playEffectSound;
    FMOD.Studio.EventInstance soundEffect;

    Coroutine coroutine_ToObjectPoolDelayed;
    Animator anim;

    SceneController sceneScript;



    public void Awake()
    {
        GameObject sceneScriptTemp = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneScript = sceneScriptTemp.GetComponent<SceneController>();
    }

    void OnEnable()
    {
        // This runs on every enable, so each reuse from the pool starts a fresh timer; a time of 0
        // starts no timer.
        if (returnToPoolTimeAfterEnabled > 0)
        {
            ToObjectPoolDelayed(returnToPoolTimeAfterEnabled);
        }
    }



    public void TriggerAnimation(string key)
    {
        // The Animator is looked up lazily and cached; without one the trigger is ignored.
        if (anim == null)
        {
            anim = GetComponent<Animator>();
        }

        if (anim == null)
        {
            return;
        }

        anim.SetTrigger(key);
    }

    public void SetParent_ToNull()
    {
        // The object detaches only when it has a parent and that parent is active in the
        // hierarchy; otherwise it keeps its parent.
        if (transform.parent == null)
            return;

        if (!transform.parent.gameObject.activeInHierarchy)
            return;

        transform.SetParent(null);
    }
    
    public FMOD.Studio.EventInstance GetSoundEffect()
    {
        return soundEffect;
    }

    public void Sound_Play_Merge_Merging()
    {
        // The returned instance is stored so GetSoundEffect can hand it out later; before this
        // runs, GetSoundEffect returns a default instance.
        soundEffect = sceneScript.soundScript.Play_Merge_Merging(soundParent.gameObject);
    }

    public void Sound_Play_CustomSound()
    {
        if (!playEffectSound)
            return;

        if (soundParent == null)
            return;

        // NoEffect and the two explode-type effects share the enemy explode sound; effect types
        // not listed in this chain play nothing.
        if (effectType == EffectType.NoEffect || effectType == EffectType.ExplodeEffectSmall || effectType == EffectType.AnomalyPower_CoinExplodeEffect)
        {
            sceneScript.soundScript.PlayEnemyExplode(soundParent.transform.position);
        }
        else if(effectType == EffectType.Portal_TimeBreak)
        {
            sceneScript.soundScript.Play_BreakableObj_Break(BreakableObjType.Glass, soundParent.transform.position);
        }
        else if (effectType == EffectType.PortalEnemy || effectType == EffectType.PortalEnemy_Yellow)
        {
            sceneScript.soundScript.Play_Portal_Open(soundParent.transform.position);
        }
        else if (effectType == EffectType.TeleportQuick)
        {
            sceneScript.soundScript.Play_Teleport_Quick(soundParent.transform.position);
        }
        else if (effectType == EffectType.EnemyTransform)
        {
            sceneScript.soundScript.Play_Enemy_Transform(soundParent.transform.position);
        }
        else if (effectType == EffectType.Cut)
        {
            sceneScript.soundScript.Play_Cut(soundParent.transform.position);
        }
    }

    void Destroy()
    {
        Destroy(gameObject);
    }

    void DestroyDelayed(float time)
    {
        Destroy(gameObject, time);
    }

    public void ToObjectPool()
    {
        // With dontReturnToObjectPool set, neither this nor the timed return does anything, and
        // the object stays active.
        if (dontReturnToObjectPool)
            return;

        // Cancelling the pending timer first keeps a manual return from being followed by a second
        // one when the timer fires.
        Stop_ToObjectPoolDelayedCoroutine();


        //Burasi biraz garip ama degistirince kod fonksyionlari farkli seyler dondurdugu icin yapamadim.
        //Kalsin
        if (effectType != EffectType.NoEffect)
        {
            // The pool has one overload per enum; effectType takes precedence over
            // bloodEffectType.
            sceneScript.objectPool.ObjectDisableBackToList(this.gameObject, effectType);
        }
        else
        {
            if(bloodEffectType != BloodEffectType.NoEffect)
            {
                sceneScript.objectPool.ObjectDisableBackToList(this.gameObject, bloodEffectType);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }

    void ToObjectPoolDelayed(float time)
    {
        if (dontReturnToObjectPool)
            return;

        coroutine_ToObjectPoolDelayed = StartCoroutine(ToObjectPoolDelayedCoroutine(time));
    }

    void Stop_ToObjectPoolDelayedCoroutine()
    {
        if (coroutine_ToObjectPoolDelayed == null)
        {
            return;
        }

        StopCoroutine(coroutine_ToObjectPoolDelayed);
        coroutine_ToObjectPoolDelayed = null;
    }

    IEnumerator ToObjectPoolDelayedCoroutine(float time)
    {
        yield return new WaitForSeconds(time);

        ToObjectPool();
    }
}
