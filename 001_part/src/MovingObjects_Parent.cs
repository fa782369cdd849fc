/*
 * Holds a serialized list of MovingObjects that can be edited in the Inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class MovingObjects_Parent : MonoBehaviour
{
    public List<MovingObjects> list_movingObjects;
}
