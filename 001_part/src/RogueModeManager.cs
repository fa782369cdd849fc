/*
 * Holds an inspector-assigned RogueModeData reference and a private collider field, with no
 * methods.
 */
using UnityEngine;
using TMPro;

public class RogueModeManager : MonoBehaviour
{
    [Header("Data")]
    [SerializeField]
    private RogueModeData rogueModeData;

    [Header("Collider")]
    private BoxCollider2D listEnemySpawnColl;
}
