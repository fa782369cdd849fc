/*
 * Serializable pool entry pairing a prefab and its starting instance count with a queue of idle
 * instances and a list of instances in the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ObjectPoolItem
{
    public GameObject prefab;
    [Tooltip("Item creation count on Object Pool start.")] public int initialPoolItemCount;
    [HideInInspector] public Queue<GameObject> listPool = new Queue<GameObject>();
    [HideInInspector] public List<GameObject> listObjOnScene = new List<GameObject>();
}
