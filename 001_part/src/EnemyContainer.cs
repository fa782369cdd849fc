/*
 * Holds the left and right barrier objects for other scripts to reference.
 */
using UnityEngine;

public class EnemyContainer : MonoBehaviour
{
    #region Barrier
    public GameObject leftBarrier;
    public GameObject rightBarrier;
    #endregion
}
