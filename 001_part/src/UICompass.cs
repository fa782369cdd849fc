/*
 * Turns this UI element to point from the player toward a spot beside the scene portal. Awake
 * finds the portal and player by tag and fixes that spot. Activation can come after
 * waitBeforeActivate on enable, or from ActivateManually. It may end after
 * disableTimeAfterActivate. A loop runs at each fixed update while the object is enabled and
 * rotates the compass. It hides the image while the portal reports onScene, and does nothing while
 * inactive, during cinematics or when dontUseCompass is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICompass : MonoBehaviour
{
    [SerializeField] private GameObject imgHolder;
    [SerializeField] private Image imgCompass;
    [SerializeField] private bool activateManually;
    [SerializeField] private bool portalOnRight;
    public bool dontUseCompass;
    [SerializeField] [Range(0f, 20f)] private float waitBeforeActivate;
    [SerializeField] [Range(0f, 20f)] private float disableTimeAfterActivate;

    [Header("Parent")]
    [SerializeField] private UIController uiController;

    private bool active;
    private GameObject portal;
    private Portal portalScript;
    private Vector3 portalPos;

    private GameObject player;

    private void Awake()
    {
        portal = GameObject.FindGameObjectWithTag("PortalToNextScene");
        player = GameObject.FindGameObjectWithTag("Player");
        portalScript = portal.GetComponent<Portal>();

        // The aim point is 10 units past the portal on the chosen side and 0.5 lower. For a left
        // portal the compass's local x is also mirrored so it sits on the opposite side.
        if (portalOnRight)
        {
            portalPos = new Vector3(portal.transform.position.x + 10f, portal.transform.position.y - 0.5f, portal.transform.position.z);
        }
        else
        {
            portalPos = new Vector3(portal.transform.position.x - 10f, portal.transform.position.y - 0.5f, portal.transform.position.z);
            transform.localPosition = new Vector3(-transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
        }

    }

    /// <summary>
    /// Unity stops an object's coroutines when it is disabled, so each enable starts a single new
    /// update loop.
    /// </summary>
    private void OnEnable()
    {
        StartCoroutine(Coroutine_Update());

        if (!dontUseCompass && !activateManually)
        {
            StartCoroutine(ActivateCoroutine());
        }
    }
    

    private IEnumerator Coroutine_Update()
    {
        while (true)
        {
            yield return new WaitForFixedUpdate();

            try
            {
                if (!gameObject.activeInHierarchy)
                    continue;

                if (!active || dontUseCompass || uiController.sceneScript.cinematicController.inCinematic)
                    continue;

                if (portalScript.onScene)
                {
                    if (imgCompass.gameObject.activeInHierarchy)
                        imgCompass.gameObject.SetActive(false);

                    continue;
                }


                // Converting to Vector2 drops z. A difference of (3, 3) gives 45 degrees and (-4,
                // 0) gives 180.
                Vector2 dif = portalPos - player.transform.position;
                float angle = Mathf.Atan2(dif.y, dif.x) * Mathf.Rad2Deg;
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));

                if (!imgCompass.gameObject.activeInHierarchy)
                    imgCompass.gameObject.SetActive(true);
            }
            catch (System.Exception error)
            {
                // The error is logged and the loop keeps running on the next fixed update.
                Debug.LogError(error.Message, this.gameObject);
            }
        }


    }

    public void SetActive(bool state = true)
    {
        gameObject.SetActive(state);
    }

    /// <summary>
    /// If the object was inactive, enabling it runs OnEnable, which starts the update loop. It also
    /// starts the timed activation unless activateManually or dontUseCompass is set.
    /// </summary>
    public void ActivateManually()
    {
        gameObject.SetActive(true);
        active = true;

        if (disableTimeAfterActivate > 0)
        {
            StartCoroutine(DisableCoroutine());
        }
    }

    private IEnumerator ActivateCoroutine()
    {
        yield return new WaitForSeconds(waitBeforeActivate);

        ActivateManually();
    }
    /// <summary>
    /// Waits in scaled time, then hides the image and clears active so the update loop idles until
    /// the next activation.
    /// </summary>
    private IEnumerator DisableCoroutine()
    {
        yield return new WaitForSeconds(disableTimeAfterActivate);

        imgCompass.gameObject.SetActive(false);
        active = false;
    }
}
