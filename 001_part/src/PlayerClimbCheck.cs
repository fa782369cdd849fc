/*
 * Reports whether a climb is blocked by solid colliders on layer 15 that are currently inside this
 * trigger. Enter and exit callbacks keep a list of those objects, and CanClimb is true when that
 * list is empty. With checkForObstacles off, the list is never filled and every climb is allowed.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerClimbCheck : MonoBehaviour
{
    [SerializeField] private bool checkForObstacles;

    [Header("List")]
    [SerializeField] private List<GameObject> listInsideTrigger = new List<GameObject>();

    public bool CanClimb ()
    {
        if (!checkForObstacles)
        {
            return true;
        }

        // An empty list means nothing on layer 15 overlaps the climb area.
        return (listInsideTrigger.Count <= 0) ? true : false;
    }

    private void AddToList (GameObject obj)
    {
        if (!checkForObstacles)
        {
            return;
        }

        // Guards against double entries when one object is reported as entering more than once.
        if (listInsideTrigger.Contains(obj))
        {
            return;
        }

        listInsideTrigger.Add(obj);
    }

    private void RemoveFromList (GameObject obj)
    {
        if (!checkForObstacles)
        {
            return;
        }

        if (!listInsideTrigger.Contains(obj))
        {
            return;
        }

        listInsideTrigger.Remove(obj);
    }

    private void OnTriggerEnter2D (Collider2D _coll)
    {
        // Trigger colliders are ignored; only solid layer 15 colliders count as obstacles.
        if (_coll.isTrigger)
        {
            return;
        }

        if (_coll.gameObject.layer != 15)
        {
            return;
        }

        AddToList(_coll.gameObject);
    }

    private void OnTriggerExit2D (Collider2D _coll)
    {
        if (_coll.isTrigger)
        {
            return;
        }

        if (_coll.gameObject.layer != 15)
        {
            return;
        }

        RemoveFromList(_coll.gameObject);
    }
}
