/*
 * FallWithGravity turns an object into a falling body on demand: FallToGround adds a Rigidbody2D
 * with frozen rotation and the player's starting gravity scale, then starts a coroutine. The
 * coroutine runs once per physics step until the rigidbody is gone. While the player is climbing
 * and parented to this object, it moves the player by the object's own displacement. Hitting a
 * collider tagged "Wall" ends the fall: it spawns the optional effect, shakes the camera, invokes
 * event_OnFall and destroys the rigidbody, which ends the loop and hides the killzone again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class FallWithGravity : MonoBehaviour {
    [Header("Effect")]
    [SerializeField] EffectType effectType = EffectType.NoEffect;

    [Header("Gravity On Fall")]
    [SerializeField] float mass;
    
    [Header("Shake On Fall")]
    [SerializeField]
    [Range(0, 1)]
    float shakeAmount = 0;
    [SerializeField]
    [Range(0, 1)]
    float shakeDuration = 0;

    [Header("Component")]
    [SerializeField] Killzone killzone;
    [SerializeField] Vector2 effectPos;

    [Header("Event")]
    [SerializeField] UnityEvent event_OnFall;

    /// <summary>
    /// Set once and never cleared here, so each instance can fall only once.
    /// </summary>
    [HideInInspector] public bool fell;

    Vector3 lastPos;
    Rigidbody2D rbody;
    SceneController sceneController;

    void Awake()
    {
        var g = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = g.GetComponent<SceneController>();
    }

    public void FallToGround()
    {
        if(fell)return;
        fell = true;
        rbody = gameObject.AddComponent<Rigidbody2D>();
        rbody.constraints = RigidbodyConstraints2D.FreezeRotation;
        rbody.mass = mass;

        // Gravity scale is copied from the player's gravityScaleBeg rather than set per object.
        rbody.gravityScale = sceneController.pScript.gravityScaleBeg;

        StartCoroutine(Coroutine_FallCoroutine());
    }

    IEnumerator Coroutine_FallCoroutine()
    {
        // The killzone is active only for the duration of the fall.
        if(killzone != null) killzone.gameObject.SetActive(true);

        // The loop ends once Destroy on rbody has taken effect and the reference compares equal to
        // null.
        while(rbody != null)
        {
            lastPos = transform.position;
            yield return new WaitForFixedUpdate();

            // Example: if the object drops from y=5 to y=4.8, deltaPos.y is 0.2 and the player's y
            // is reduced by 0.2, so the climbing player follows it down.
            Vector3 deltaPos = lastPos-transform.position;
            if(sceneController.pScript.climbing && sceneController.pScript.transform.parent == transform)
            {
                sceneController.player.transform.position = new Vector3(sceneController.player.transform.position.x-deltaPos.x, sceneController.player.transform.position.y-deltaPos.y, sceneController.player.transform.position.z);
            }
        }

        if(killzone != null) killzone.gameObject.SetActive(false);
    }

    void OnCollisionEnter2D(Collision2D _coll)
    {
        // Collisions before the fall starts or after landing are ignored.
        if(rbody == null)return;

        if(!_coll.gameObject.CompareTag("Wall"))return;

        // The effect spawns at the object's position plus effectPos, at a fixed z of -5.9.
        if(effectType != EffectType.NoEffect) sceneController.objectPool.GetObj_Effect(effectType, 1, transform.position.x + effectPos.x, transform.position.y + effectPos.y, -5.9f);

        // The shake runs even with the default amounts of 0.
        sceneController.camShakeScript.ShakeIt(shakeDuration, shakeAmount, Vector2.zero);
        event_OnFall.Invoke();
        Destroy(rbody);
    }
}
