/*
 * Steps through an ordered list of cinematic triggers: the current one can be re-armed and shown,
 * and advancing hides it and moves to the next.
 */
using System.Collections.Generic;
using UnityEngine;

public class CinematicTriggerList : MonoBehaviour
{
    [SerializeField] private List<CinematicTrigger> listCinematicTriggers;

    private int curIndex;

    public void IncreaseCurrentIndex()
    {
        listCinematicTriggers[curIndex].gameObject.SetActive(false);
        curIndex++;
    }

    public void ActivateCurrentCinematicTrigger()
    {
        // ActivateAgain runs before SetActive, so the collider and enter count are reset before
        // the object is active.
        listCinematicTriggers[curIndex].ActivateAgain();
        listCinematicTriggers[curIndex].gameObject.SetActive(true);
    }
}
