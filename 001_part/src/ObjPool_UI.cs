/*
 * Returns a UI object to a shared object pool held by the scene controller, which is found lazily
 * through an object tagged MainCameraParent. ToObjectPool cancels any pending delayed return, then
 * hands this object and its serialized type to the pool. The delayed path waits in a coroutine and
 * then calls the same method. A serialized flag blocks both paths, and an Empty type skips the
 * handoff.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ObjPool_UI : MonoBehaviour
{
    [Header("Details")]
    [SerializeField] bool dontReturnToObjectPool;
    [Header("Type")]
    [SerializeField] ObjPool_UIType uiType;

    /// <summary>
    /// Handle of the pending delayed return; it is null when none is running, so
    /// Stop_ToObjectPoolDelayedCoroutine can tell whether anything needs stopping.
    /// </summary>
    Coroutine coroutine_ToObjectPoolDelayed;

    SceneController sceneController;

    #region Initials

    /// <summary>
    /// Set initial references
    /// </summary>
    public void SetInitials()
    {
        // The tag lookup runs only until a controller is cached; later calls reuse it.
        if (sceneController != null) return;

        GameObject gameObject = GameObject.FindGameObjectWithTag("MainCameraParent");

        sceneController = gameObject.GetComponent<SceneController>();
    }

    #endregion

    #region ToObjectPool
    /// <summary>
    /// Return back to object pool
    /// </summary>
    public void ToObjectPool()
    {
        if (dontReturnToObjectPool) return;

        SetInitials();
        Stop_ToObjectPoolDelayedCoroutine();
        if (uiType != ObjPool_UIType.Empty) sceneController.objectPool.ObjectDisableBackToList(gameObject, uiType);
    }

    /// <summary>
    /// Return back to object pool after set amount of seconds
    /// </summary>
    void ToObjectPoolDelayed(float time)
    {
        if (dontReturnToObjectPool) return;

        SetInitials();
        coroutine_ToObjectPoolDelayed = StartCoroutine(ToObjectPoolDelayedCoroutine(time));
    }

    void Stop_ToObjectPoolDelayedCoroutine()
    {
        if (coroutine_ToObjectPoolDelayed == null) return;

        SetInitials();
        StopCoroutine(coroutine_ToObjectPoolDelayed);
        coroutine_ToObjectPoolDelayed = null;
    }

    /// <summary>
    /// Coroutine for ToObjectPoolDelayed
    /// </summary>
    IEnumerator ToObjectPoolDelayedCoroutine(float time)
    {
        yield return new WaitForSeconds(time);
        ToObjectPool();
    }
    #endregion
}
