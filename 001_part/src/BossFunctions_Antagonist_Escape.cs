/*
 * Drives an escaping boss that hops between placed points. A coroutine started on enable turns it
 * to face the player every half second. TeleportToRandomPos moves it to a random point that is
 * neither its current one nor the one at playerIndex, then fires any teleport event keyed to the
 * running teleport count. SetInitials caches the Enemy only once, so any entry point can call it
 * first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class BossFunctions_Antagonist_Escape : MonoBehaviour
{
    #region Variables
    [SerializeField] List<Transform> listTeleportPos;
    [SerializeField] List<IntEvent> listEvent_Teleport;

    [Header("Reference")]
    [SerializeField] Player player;

    private Transform currentTeleportTransform;
    private int teleportCount = 0;
    int playerIndex = 1;
    private Enemy enemy;
    #endregion

    void Awake()
    {
        SetInitials();
    }
    private void SetInitials()
    {
        if (enemy != null)
            return;

        enemy = GetComponent<Enemy>();
    }
    private void OnEnable()
    {
        StartCoroutine(UpdateSlow());
    }
    private IEnumerator UpdateSlow()
    {
        SetInitials();
        while (true)
        {
            if (HelperFunctions.IsNeedFlip(player.transform, transform))
                enemy.InstantFlip();

            yield return new WaitForSeconds(.5f);
        }
    }
    public void TeleportToRandomPos()
    {
        SetInitials();

        // Create copy list
        List<Transform> listTeleportPos_Copy = new List<Transform>(listTeleportPos);
        // Teleport to random pos
        int teleportIndex;
        // With the default playerIndex of 1 and four points, the first call removes index 1 as the
        // current point and finds it already gone at the player check, leaving indices 0, 2 and 3
        // to pick from.
        if (currentTeleportTransform == null)
            currentTeleportTransform = listTeleportPos_Copy[1];

        if (currentTeleportTransform != null)
            listTeleportPos_Copy.Remove(currentTeleportTransform); // Remove previous teleport pos from list

        if (listTeleportPos_Copy.Contains(listTeleportPos[playerIndex])) // Remove point at player index
            listTeleportPos_Copy.Remove(listTeleportPos[playerIndex]);

        teleportIndex = Random.Range(0, listTeleportPos_Copy.Count);
        currentTeleportTransform = listTeleportPos_Copy[teleportIndex];
        // The effect is spawned before the move, so it marks the spot the boss leaves.
        enemy.sceneController.objectPool.GetObj_Effect(EffectType.TeleportQuick, 1, transform.position.x, transform.position.y + 2, transform.position.z + 5.9f);

        transform.position = new Vector3(currentTeleportTransform.position.x, currentTeleportTransform.position.y, transform.position.z);
        // Parenting to a moving point's parent makes the boss ride along with it; a point without
        // a parent takes it off any platform it rode.
        transform.SetParent(currentTeleportTransform.parent);

        if (HelperFunctions.IsNeedFlip(player.transform, transform))
            enemy.InstantFlip();

        // Call events
        teleportCount++;
        // Each entry fires at most once: it is removed after invoking, and the break stops at the
        // first match, so if two entries share an index only the earlier one fires.
        for (int i = 0; i < listEvent_Teleport.Count; i++)
        {
            if (listEvent_Teleport[i].index == teleportCount)
            {
                listEvent_Teleport[i].events.Invoke();
                listEvent_Teleport.RemoveAt(i);
                break;
            }
        }
    }
    public void SetPlayerIndex(int index)
    {
        playerIndex = index;
    }
}
