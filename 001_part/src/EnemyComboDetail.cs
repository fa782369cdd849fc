/*
 * Names a follow-up attack by attackID, together with its combo cooldown time.
 */
using UnityEngine;

[System.Serializable]
public class EnemyComboDetail
{    
    public string attackID;
    public float comboCooldownTime;
}
