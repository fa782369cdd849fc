/*
 * Shows a low-health warning. CheckEffect starts a looping pulse while health is above 0 and below
 * healthLimit, and stops it otherwise. The pulse plays a heartbeat sound, shows two images and
 * swings their alpha between 0 and their maxima along animCurve, reversing every animDuration
 * seconds. Stopping only clears effectActive; the coroutine then resets alpha, hides the images,
 * stops the sound and clears its handle on its next frame. IncreaseToHealthLimit heals the player
 * up to healthLimit.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HealthWarningEffect : MonoBehaviour
{
    [Header("Animation Condition")]
    [SerializeField]
    [Range(0, 100)]
    private int healthLimit;

    [Header("Animation Values")]
    [SerializeField]
    [Range(0f, 5f)]
    private float animDuration;
    [SerializeField]
    private AnimationCurve animCurve;
    [SerializeField]
    [Range(0f, 1f)]
    private float alphaMax;
    [SerializeField]
    [Range(0f, 1f)]
    private float alphaMax_Line;

    [Header("Child")]
    [SerializeField]
    private Image effectImg;
    [SerializeField]
    private Image imgLines;


    Coroutine coroutineEffect;
    /// <summary>
    /// effectActive is the loop's condition and coroutineEffect marks a running loop; they differ
    /// between EffectStop and the coroutine's final frame.
    /// </summary>
    bool effectActive;
    public bool EffectActive { get { return effectActive; } }
    FMOD.Studio.EventInstance soundInstance_HeartBeat;
    SceneController sceneController;
  
    

    void SetInitials()
    {
        if (sceneController != null)
            return;

        GameObject scObj = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = scObj.GetComponent<SceneController>();
    }

    public void CheckEffect(float playerHealth)
    {
        SetInitials();

        // With healthLimit 30, health 20 starts the pulse, while 30 or 0 stops it.
        if (playerHealth > 0 && playerHealth < healthLimit)
        {
            EffectStart();
        }
        else
        {
            EffectStop();
        }
    }

    void EffectStart()
    {
        // The handle check stops a second coroutine and a second heartbeat from starting.
        if (coroutineEffect == null)
        {
            coroutineEffect = StartCoroutine(Coroutine_Effect());
        }
    }

    void EffectStop()
    {
        // Only the flag is cleared, so a start requested before the coroutine's final frame finds
        // the handle still set and is ignored.
        if(coroutineEffect != null)
        {
            effectActive = false;
        }
    }

    IEnumerator Coroutine_Effect()
    {
        soundInstance_HeartBeat = sceneController.soundScript.Play_HeartBeat();
        effectImg.gameObject.SetActive(true);
        imgLines.gameObject.SetActive(true);

        float animTime = 0f;

        float beginningAlpha = 0f;
        float targetAlpha = alphaMax;

        float beginningAlpha_Line = 0f;
        float targetAlpha_Line = alphaMax_Line;

        effectActive = true;
        while (effectActive)
        {
            // animTime reaches 1 after animDuration seconds; it is then reset and the direction
            // swaps, with a zero beginning alpha marking a fade in.
            if(animTime >= 1f)
            {
                animTime = 0f;

                if (beginningAlpha == 0)
                {
                    beginningAlpha = alphaMax;
                    targetAlpha = 0f;

                    beginningAlpha_Line = alphaMax_Line;
                    targetAlpha_Line = 0f;
                }
                else
                {
                    beginningAlpha = 0f;
                    targetAlpha = alphaMax;

                    beginningAlpha_Line = 0f;
                    targetAlpha_Line = alphaMax_Line;
                }
            }

            animTime += Time.deltaTime / animDuration;
            float curveEval = animCurve.Evaluate(animTime);

            Color curColor = effectImg.color;
            curColor.a = Mathf.Lerp(beginningAlpha, targetAlpha, curveEval);
            effectImg.color = curColor;

            curColor = imgLines.color;
            curColor.a = Mathf.Lerp(beginningAlpha_Line, targetAlpha_Line, curveEval);
            imgLines.color = curColor;

            yield return null;
        }

        //cleanup
        Color newColor = effectImg.color;
        newColor.a = 0f;
        effectImg.color = newColor;
        newColor = imgLines.color;
        newColor.a = 0f;
        imgLines.color = newColor;

        effectImg.gameObject.SetActive(false);
        imgLines.gameObject.SetActive(false);
        effectActive = false;
        // The heartbeat started at the loop's beginning is stopped only here, after the loop
        // exits.
        sceneController.soundScript.StopEventInstance(soundInstance_HeartBeat);

        coroutineEffect = null;
    }


    public void IncreaseToHealthLimit()
    {
        SetInitials();

        // No healing at or above the limit; with limit 30 and health 12 the player gains 18.
        if (sceneController.pScript.health >= healthLimit)
            return;

        float healthOffset = healthLimit - sceneController.pScript.health;
        sceneController.pScript.TakeHealth(healthOffset, false);
    }
}
