/*
 * Holds inspector data only: a parent object, a MovingObject list and a move count.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MovingObjects : MonoBehaviour
{
    public GameObject parentObj;
    public List<MovingObject> listMovingObj;

    [Header("Detail")]
    public int moveCount;
}
