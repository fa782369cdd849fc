/*
 * Draws a reflected copy of a sprite at the scene's reflection ground line. On Awake it registers
 * with the SceneController and turns off the liquify distortion unless rain is in the ambient
 * list. It then either deactivates itself or starts the reflection. Up to three coroutines follow:
 * a short liquify refresh, per-frame positioning from groundPosY minus the offset a linked
 * ReflectionConnection writes, and per-frame sprite copying for animated sprites.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Reflection : MonoBehaviour
{
    /// <summary>
    /// When true the reflection is never repositioned after activation.
    /// </summary>
    public bool staticObj;
    public bool spriteUpdate;
    public float groundPosY;
    [HideInInspector]
    public float groundPosYDiff;
    [HideInInspector]
    public ReflectionConnection refConnection;

    [SerializeField]
    private SpriteRenderer main_sRenderer;
    private SpriteRenderer reflection_sRenderer;
    private _2dxFX_Liquify liquify;
    private SceneController sceneScript;

    private void Awake()
    {
        GameObject eventPassObject = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneScript = eventPassObject.GetComponent<SceneController>();
        sceneScript.Reflection_Add(this);

        if (liquify == null)
        {
            liquify = GetComponent<_2dxFX_Liquify>();
        }

        if (!sceneScript.listAmbient.Contains(AmbientType.Rain))
        {
            liquify.TurnToLiquid = 0;
        }

        if (!sceneScript.reflectionScene)
        {
            gameObject.SetActive(false);
        }
        else
        {
            ActivateReflection();
        }
    }

    public void ActivateReflection()
    {
        if (reflection_sRenderer == null)
        {
            reflection_sRenderer = GetComponent<SpriteRenderer>();
        }
        if (liquify == null)
        {
            liquify = GetComponent<_2dxFX_Liquify>();
        }

        reflection_sRenderer.enabled = true;
        reflection_sRenderer.sprite = main_sRenderer.sprite;

        // StartCoroutine needs an active GameObject, so an inactive one only gets the renderer and
        // sprite set.
        if (gameObject.activeInHierarchy)
        {
            if (!liquify.ActiveUpdate)
            {
                StartCoroutine(Coroutine_AfterActivate());
            }
            if (!staticObj)
            {
                StartCoroutine(Coroutine_Update());
            }
            if (spriteUpdate)
            {
                StartCoroutine(Coroutine_LateUpdate());
            }
        }
    }

    private IEnumerator Coroutine_AfterActivate()
    {
        // Runs only when ActiveUpdate was off: it waits a frame, switches ActiveUpdate on for 0.1
        // s, then off again.
        yield return null;
        liquify.ActiveUpdate = true;
        yield return new WaitForSeconds(.1f);
        liquify.ActiveUpdate = false;
    }

    private IEnumerator Coroutine_Update()
    {
        if (staticObj) { yield break; }

        if(refConnection != null)
        {
            refConnection.Start_Coroutine_Update();
        }

        while (!staticObj)
        {
            // Follows the parent's x and keeps its own z, with y taken from the ground line minus
            // the connection's offset.
            transform.position = new Vector3(transform.parent.position.x, groundPosY - groundPosYDiff, transform.position.z);
            yield return null;
        }
    }

    private IEnumerator Coroutine_LateUpdate()
    {
        while (spriteUpdate)
        {
            reflection_sRenderer.sprite = main_sRenderer.sprite;
            // Copies again each frame at end of frame, so sprite changes made earlier in that
            // frame appear in the reflection.
            yield return new WaitForEndOfFrame();
        }
    }
}
