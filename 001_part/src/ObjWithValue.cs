/*
 * Serializable pairing of a GameObject with a float, editable in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class ObjWithValue
{
    public GameObject obj;
    public float value;
}
