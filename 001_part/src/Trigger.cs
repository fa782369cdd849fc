/*
 * Base component for trigger volumes that re-arms itself on enable and offers delayed coroutines
 * for switching other objects on or off. Objects whose name starts with Enemy wait before
 * activation until no Wall collider lies within one unit of them, unless dontCheckObstacle is set.
 */
using System.Collections;
using UnityEngine;

public class Trigger : MonoBehaviour
{
    [Tooltip("If true, spawning objects won't check for an obstacle before spawning.")]
    [SerializeField]
    protected bool dontCheckObstacle;
    [SerializeField]
    private bool disableCollOnAwake;
    private int layerMaskWall;
    protected int enterTimes;
    protected bool triggeredOnStart;
    protected BoxCollider2D coll;

    private void Awake()
    {
        SetInitials();
    }

    private void OnEnable()
    {
        // Once triggeredOnStart is set, re-enabling leaves the collider state and enter count as
        // they were.
        if (triggeredOnStart) { return; }
        if(coll != null)
        {
            coll.enabled = !disableCollOnAwake;
        }
        enterTimes = 0;
    }

    protected void SetInitials()
    {
        coll = GetComponent<BoxCollider2D>();
    }

    protected IEnumerator EnableObj(GameObject obj, float time)
    {
        if (time > 0)
        {
            yield return new WaitForSeconds(time);
        }

        // Checked after the delay because the object may have been destroyed while waiting.
        if (obj == null) { yield break; }

        if (obj.name.StartsWith("Enemy"))
        {
            // The mask is looked up lazily and cached; zero means not yet fetched.
            if (layerMaskWall <= 0)
            {
                layerMaskWall = LayerMask.GetMask("Wall");
            }
            if (dontCheckObstacle == false)
            {
                // Polls every 0.25 s and keeps waiting as long as a wall stays within radius 1.
                while (Physics2D.OverlapCircle(obj.transform.position, 1, layerMaskWall) != null)
                {
                    yield return new WaitForSeconds(0.25f);
                }
            }
        }
        obj.SetActive(true);
    }

    protected IEnumerator DisableObj(GameObject obj, float time)
    {
        if (time > 0)
        {
            yield return new WaitForSeconds(time);
        }
        if(obj == null) { yield break; }
        obj.SetActive(false);
    }

    public void ActivateAgain()
    {
        enterTimes = 0;
        coll.enabled = true;
    }
}
