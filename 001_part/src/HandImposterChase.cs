/*
 * Plays one randomly chosen chase animation each time it is enabled, once this object is close
 * enough to the player. It also exposes methods that fire triggers and sounds on the hand, glider
 * and imposter. OnEnable resets the imposter's facing and every listed trigger, then starts a
 * coroutine that polls the player given by the parent HandImposterChases. isReverse mirrors both
 * the distance test and the facing checks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


// Firization - hand imposter chase


public class HandImposterChase : MonoBehaviour
{
    [Header("Details")]
    [SerializeField] List<string> listTriggerAnim;
    [SerializeField] Vector2 triggerAnimRange;
    [SerializeField] bool isReverse;

    [Header("Parent")]
    [SerializeField] HandImposterChases parentScript;

    [Header("Animators")]
    [SerializeField] Animator animMain;
    [SerializeField] Animator animHand;
    [SerializeField] Animator animImposter;
    [SerializeField] Animator animGlider;

    [Header("Other Child")]
    [SerializeField] Enemy enemyImposter;
    [SerializeField] SoundParent soundParent_enemyImposter;



    private void OnEnable()
    {
        ResetAnimStates();

        // Any entry can be picked; an empty or null entry means no animation plays this time.
        string animToPlay = listTriggerAnim[Random.Range(0, listTriggerAnim.Count)];
        if (string.IsNullOrEmpty(animToPlay) == false)
        {
            StartCoroutine(Coroutine_UpdateSlow(animToPlay));
        }
    }
    void ResetAnimStates()
    {
        animImposter.SetBool("shooting", false);

        // The opposite of the test in Imp_TurnToHand; isReverse inverts each one.
        if (isReverse == false && HelperFunctions.IsNeedFlip(animHand.transform.position.x, enemyImposter.transform) == false
            || isReverse == true && HelperFunctions.IsNeedFlip(animHand.transform.position.x, enemyImposter.transform) == true)
        {
            enemyImposter.InstantFlip();
        }


        foreach (string trigger in listTriggerAnim)
        {
            if (string.IsNullOrEmpty(trigger) == true) { continue; }

            animMain.ResetTrigger(trigger);
        }
    }
    IEnumerator Coroutine_UpdateSlow(string animToPlay)
    {
        yield return new WaitForFixedUpdate();

        bool animStarted = false;
        // Example: offset 3 with the player at x 10 fires once this object's x is 13 or less; with
        // isReverse the offset becomes -3 and it fires at x 7 or more.
        float animTriggerPosDif = Random.Range(triggerAnimRange.x, triggerAnimRange.y);
        if (isReverse == true)
        {
            animTriggerPosDif *= -1;
        }

        Player player = parentScript.GetPlayer();

        while (animStarted == false)
        {
            if (isReverse == false && transform.position.x > player.transform.position.x + animTriggerPosDif
                || isReverse == true && transform.position.x < player.transform.position.x + animTriggerPosDif)
            {
                // Rechecks every 0.1 seconds; the trigger fires once, then the loop ends.
                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                animMain.SetTrigger(animToPlay);
                animStarted = true;
            }
        }
    }






    // animator methods below
    
    

    //
    // part - Hand
    //

    public void Hand_Shoot()
    {
        animHand.SetTrigger("shoot");
    }
    public void Hand_GetHit()
    {
        animHand.SetTrigger("hit");
    }
    


    //
    // part - Glider
    //
    public void Glider_Explode()
    {
        animGlider.SetTrigger("explode");
    }



    //
    // part - Imposter
    //

    public void Glider_Explode_Sound()
    {
        soundParent_enemyImposter.Play_Sound_Explode();
    }

    public void Imp_TurnToHand()
    {
        if (isReverse == false && HelperFunctions.IsNeedFlip(animHand.transform.position.x, enemyImposter.transform) == true
            || isReverse == true && HelperFunctions.IsNeedFlip(animHand.transform.position.x, enemyImposter.transform) == false)
        {
            enemyImposter.InstantFlip();
        }
    }
    public void Imp_SetShootingState()
    {
        animImposter.SetBool("shooting", true);
    }
    public void Imp_Shoot()
    {
        animImposter.SetTrigger("shoot");
        soundParent_enemyImposter.Play_Sound_LaserFire();
    }
}
