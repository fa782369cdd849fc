/*
 * Holds a repeat tag and an x offset to the next object.
 */
using UnityEngine;

public class BackgroundObject : MonoBehaviour
{
    public BackroundObjOrderTag repeatableStatus;
    public float nextObjPosXDiff = 0f;
}
