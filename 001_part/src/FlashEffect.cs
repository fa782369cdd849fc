/*
 * Flashes a tinted UI image and fades it out. Each public effect sets a colour and a mode flag,
 * then StartEffect restarts one fade coroutine whose alpha step depends on the mode. The fade
 * lowers alpha by a fixed amount every fadeOutUpdateRate seconds until it is near zero, then
 * disables the image and deactivates the object. Awake keeps a single instance by destroying other
 * tagged objects whose name contains "Effect".
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FlashEffect : MonoBehaviour
{
    [SerializeField]
    private float fadeOutUpdateRate; //update rate is how often alpha dec. gets activated
    [SerializeField]
    private float fadeOutSpeed;
    [SerializeField]
    private float fadeOutSpeed_takeDamage;
    [SerializeField]
    private float fadeOutSpeed_takeHealth;
    public Color killColor;
    public Color takeDamageColor;
    public Color takeHealthColor;

    [HideInInspector]
    public bool takeDamage;
    [HideInInspector]
    public bool takeHealth;


    Coroutine fadeOutCoroutine;
    Image image;



    void Awake()
    {
        // As first sibling the image draws behind the later siblings in its UI parent.
        gameObject.transform.SetAsFirstSibling();
        image = transform.GetComponent<Image>();

       
        //SETUP is a new instance created, destroy the old ones
        GameObject[] uiTouches = GameObject.FindGameObjectsWithTag("UI_WithTouch");
        for (int i = 0; i < uiTouches.Length; i++)
        {
            // The name check limits removal to effect objects among the tagged UI, and the
            // identity check spares this one.
            if (uiTouches[i].name.Contains("Effect") && uiTouches[i] != gameObject)
            {
                Destroy(uiTouches[i]);
            }
        }
    }



    public void KillEffect()
    {
        takeDamage = false;
        takeHealth = false;
        image.color = killColor;
        StartEffect();
    }

    public void TakeDamageEffect()
    {
        takeDamage = true;
        takeHealth = false;
        image.color = takeDamageColor;
        StartEffect();
    }

    public void TakeHealthEffect()
    {
        takeHealth = true;
        takeDamage = false;
        image.color = takeHealthColor;
        StartEffect();
    }

    void StartEffect()
    {
        image.enabled = true;
        // Stopping the running fade lets a new flash start from the new colour's alpha instead of
        // two coroutines lowering it together.
        if (fadeOutCoroutine != null)
        {
            StopCoroutine(fadeOutCoroutine);
            fadeOutCoroutine = null;
        }

        // The public methods set at most one flag, so the chosen speed always matches the last
        // effect requested.
        if (takeDamage)
        {
            fadeOutCoroutine = StartCoroutine(FadeOutCoroutine(fadeOutUpdateRate, fadeOutSpeed_takeDamage));
        }
        else if (takeHealth)
        {
            fadeOutCoroutine = StartCoroutine(FadeOutCoroutine(fadeOutUpdateRate, fadeOutSpeed_takeHealth));
        }
        else
        {
            fadeOutCoroutine = StartCoroutine(FadeOutCoroutine(fadeOutUpdateRate, fadeOutSpeed));
        }
    }

    IEnumerator FadeOutCoroutine(float time, float speed)
    {
        // With fadeOutUpdateRate 0.05 and speed 0.1, alpha 1 fades in about ten steps, roughly 0.5
        // s; the last step may go below zero, which ends the loop. A speed of zero or less never
        // ends it.
        while (image.color.a > 0.0001)
        {
            yield return new WaitForSeconds(time);

            float value = image.color.a;
            value -= speed;
            Color newColor = image.color;
            newColor.a = value;
            image.color = newColor;
        }

        image.enabled = false;
        fadeOutCoroutine = null;

        // Deactivation means the object must be active again before the next effect, since a
        // coroutine cannot start on an inactive object.
        gameObject.SetActive(false);
    }
}
