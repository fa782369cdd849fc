/*
 * Runs a boss made of crushing hands. It links each child hand back to itself, keeps the boss
 * health and its bar, and respawns a hand after that hand disables itself. A hand's OnDisable
 * calls ReplaceHandOfBoss_Crush, whose coroutine waits the cooldown, picks a spawn point and
 * positions the hand before reactivating it. The spawn point comes from pressure-plate families if
 * any exist, otherwise from plain platform families, otherwise from the player's x with exclusion
 * zones. Before each respawn the hand's cooldown and timings are refreshed from listHealthTrigger
 * by current health. ElectricOff lets a hand's electric hit fire a family's projectile button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class HandOfBoss_Controller : MonoBehaviour
{
    /// <summary>
    /// Groups pressure plates so that one random pick chooses a family first and then a plate
    /// inside it; a family with occupied set is passed over by the spawn search.
    /// </summary>
    [System.Serializable]
    public class PressurePlatformFamily
    {
        [SerializeField] public List<PressurePlatform> listPressurePlatforms;
        [HideInInspector] public bool occupied = false;
    }
    /// <summary>
    /// Same grouping for plain platform objects, used only when no pressure-plate family is
    /// configured.
    /// </summary>
    [System.Serializable]
    public class PlatformFamily
    {
        [SerializeField] public List<GameObject> listPlatforms;
        [HideInInspector] public bool occupied = false;
    }
    /// <summary>
    /// One health threshold with the hand timings to apply once boss health is at or below it.
    /// </summary>
    [System.Serializable]
    public class HealthTrigger
    {
        [Tooltip("When health reaches below this, set new details.")]
        public float health;
        public float cooldown;
        [Range(0, 10)] public float waitBeforeCrush_First;
        [Range(0, 10)] public float waitBeforeMoveBack_Final;
    }
    //
    [Header("Health")]
    public float healthMax;
    /// <summary>
    /// Starts at its serialized value; no code here fills it from healthMax, so both must be set
    /// together for the bar and IsAlive to agree.
    /// </summary>
    [SerializeField] float healthCur;
    [Header("Detail")]
    [SerializeField] bool spawnOnOnlyNonPressed = false;
    /// <summary>
    /// In the pressure-plate search, only plates whose glue reports the player on it qualify; with
    /// no platforms at all, the hand is placed at the player's x instead.
    /// </summary>
    [SerializeField] bool followPlayer;
    /// <summary>
    /// Skips the family this hand spawned on last time, compared by its index in the full family
    /// list.
    /// </summary>
    [SerializeField] bool dontSpawnOnLastIndex;
    [Header("Hand of Boss Child")]
    [SerializeField] List<HandOfBoss_Crush> listHandOfBoss_Crush;
    [Header("Pressure Platform")]
    [SerializeField] List<PressurePlatformFamily> listPressurePlatformsFamilies;
    [Header("Platform")]
    [SerializeField] List<PlatformFamily> listPlatformsFamilies;
    [Header("Spawn Pos Limit")]
    [SerializeField] List<FloatMatrix> listSpawnExcludeZone;
    [Header("Trigger")]
    [SerializeField] List<HealthTrigger> listHealthTrigger;
    [Header("Reference")]
    [SerializeField] UIBossHealth uiBossHealth;
    [Header("Death")]
    [SerializeField] UnityEvent events_OnDeath;
    //
    [HideInInspector] public SceneController sceneController;
    //
    private void Awake()
    {
        // Throws if no object carries the tag or it lacks a SceneController; the hands look it up
        // the same way.
        GameObject cameraParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = cameraParent.GetComponent<SceneController>();
        //
        foreach (var hand in listHandOfBoss_Crush)
        {
            // Gives each hand the back reference it uses for ElectricOff.
            hand.controller = this;
        }
    }
    //
    public bool IsAlive()
    {
        // A non-positive healthMax marks an unkillable boss, which is always alive.
        if (healthMax > 0)
        {
            if (healthCur <= 0f) { return false; }
        }
        return true;
    }
    public void HealthDecrease(float decrease)
    {
        // Unkillable bosses ignore damage.
        if (healthMax <= 0)
        {
            return;
        }
        // Zero or negative amounts are ignored as well.
        if (decrease <= 0f || healthCur <= 0f)
        {
            return;
        }
        //
        healthCur -= decrease;
        //
        if (healthCur <= 0f)
        {
            // Clamped so the health bar never shows a negative value. The death event is raised
            // once: a hit after death returns above.
            healthCur = 0f;
            //
            events_OnDeath?.Invoke();
        }
        //
        if (uiBossHealth != null)
        {
            // The bar is refreshed on every accepted hit, including the killing one, so it ends at
            // zero.
            uiBossHealth.Slider_SetMaxValue(healthMax);
            uiBossHealth.Slider_SetCurrentValue(healthCur);
        }
    }
    /// <summary>
    /// Every trigger whose threshold is at or above current health is applied in list order, so the
    /// last matching entry wins. Example: with thresholds 75 then 50, health 60 applies only the 75
    /// entry; at health 40 both match and the 50 entry is left in place. If none match, the hand
    /// keeps its current values.
    /// </summary>
    public void SetDetailsAccordingToHealth(HandOfBoss_Crush hand)
    {
        foreach (HealthTrigger healthTrigger in listHealthTrigger)
        {
            if (healthTrigger.health >= healthCur)
            {
                hand.spawnCooldown = healthTrigger.cooldown;
                //
                hand.waitBeforeCrush_First = healthTrigger.waitBeforeCrush_First;
                hand.waitBeforeMoveBack_Final = healthTrigger.waitBeforeMoveBack_Final;
            }
        }
    }
    public void ReplaceHandOfBoss_Crush(HandOfBoss_Crush hand, float cooldown)
    {
        // A dead boss spawns no more hands.
        if (!IsAlive()) { return; }
        //
        StartCoroutine(Coroutinie_ReplaceHandOfBoss_Crush(hand, cooldown));
    }
    /// <summary>
    /// Runs on the controller rather than on the hand because the hand is inactive while it waits,
    /// and an inactive object cannot run coroutines.
    /// </summary>
    public IEnumerator Coroutinie_ReplaceHandOfBoss_Crush(HandOfBoss_Crush hand, float cooldown)
    {
        yield return new WaitForSeconds(cooldown);
        // Health can drop during the cooldown, so it is checked again.
        if (!IsAlive()) { yield break; }
        //
        if (listPressurePlatformsFamilies.Count > 0)
        {
            PressurePlatform _platform = null;
            //
            while (_platform == null)
            {
                // The outer loop rebuilds this copy after each one-second wait, so the search
                // keeps polling until some family and plate qualify.
                List<PressurePlatformFamily> listTmp_PressurePlatformsFamilies = new List<PressurePlatformFamily>(listPressurePlatformsFamilies);
                //
                int index = -1;
                PressurePlatformFamily platformFamily = null;
                //
                while (true)
                {
                    index = -1;
                    platformFamily = null;
                    //
                    do
                    {
                        // Families are drawn at random without replacement: each draw removes its
                        // entry from the copy, so every family is tried at most once per pass.
                        index = UnityEngine.Random.Range(0, listTmp_PressurePlatformsFamilies.Count);
                        //
                        if (listTmp_PressurePlatformsFamilies[index].occupied || (dontSpawnOnLastIndex && hand.lastPlatformIndex == listPressurePlatformsFamilies.IndexOf(listTmp_PressurePlatformsFamilies[index])))
                        {
                            // The family is occupied or was this hand's last one, so it is dropped
                            // and another is drawn.
                            listTmp_PressurePlatformsFamilies.RemoveAt(index);
                        }
                        else
                        {
                            platformFamily = listTmp_PressurePlatformsFamilies[index];
                            listTmp_PressurePlatformsFamilies.RemoveAt(index);
                        }
                    }
                    while (platformFamily == null && listTmp_PressurePlatformsFamilies.Count > 0);
                    //
                    if (platformFamily == null)
                    {
                        // wait for a platform to be unoccupied and then spawn again
                        yield return new WaitForSeconds(1f);
                        // Leaves the inner loop so the outer loop starts a fresh pass with the
                        // full family list.
                        break;
                    }
                    //
                    List<PressurePlatform> listTmp_Platforms = new List<PressurePlatform>(platformFamily.listPressurePlatforms);
                    // Plates are also drawn without replacement. Pressed ones are discarded when
                    // spawnOnOnlyNonPressed is set, and ones without the player on their glue when
                    // followPlayer is set.
                    while (_platform == null && listTmp_Platforms.Count > 0)
                    {
                        int indexPressure = UnityEngine.Random.Range(0, listTmp_Platforms.Count);
                        //
                        if (spawnOnOnlyNonPressed && listTmp_Platforms[indexPressure].pressed)
                        {
                            listTmp_Platforms.RemoveAt(indexPressure); continue;
                        }
                        else if (followPlayer && !listTmp_Platforms[indexPressure].glueScript.playerOnGlue)
                        {
                            listTmp_Platforms.RemoveAt(indexPressure); continue;
                        }
                        else
                        {
                            _platform = listTmp_Platforms[indexPressure];
                            listTmp_Platforms.RemoveAt(indexPressure);
                            break;
                        }
                    }
                    //
                    if (_platform == null)
                    {
                        // This family had no eligible plate; the remaining families of this pass
                        // are tried before waiting.
                        if (listTmp_PressurePlatformsFamilies.Count > 0) { continue; }
                        // wait for a platform to be unoccupied and then spawn again
                        yield return new WaitForSeconds(1f);
                        break;
                    }
                    //
                    hand.lastPlatformIndex = listPressurePlatformsFamilies.IndexOf(platformFamily);
                    //
                    float dis = 5.23f;
                    // Starts 5.23 units above the plate and, if the plate is pressed, adds the
                    // size of its moveRange whatever its sign. A pressed plate with moveRange -0.5
                    // or 0.5 puts the hand 5.73 above.
                    if (_platform.pressed)
                    {
                        if (_platform.moveRange < 0f) { dis -= _platform.moveRange; }
                        else { dis += _platform.moveRange; }
                    }
                    //
                    hand.targetPlatform = _platform.gameObject;
                    // Position must be set before activation, because the hand's OnEnable takes it
                    // as the base position for its strokes.
                    hand.transform.position = new Vector3(_platform.transform.position.x, _platform.transform.position.y + dis, hand.transform.position.z);
                    hand.gameObject.SetActive(true);
                    break;
                }
            }
        }
        else if (listPlatformsFamilies.Count > 0)
        {
            // Same search for plain platforms, except that any platform of a chosen family
            // qualifies and the hand spawns 7.6 units above it.
            GameObject _platform = null;
            //
            while (_platform == null)
            {
                List<PlatformFamily> listTmp_PlatformOnOff = new List<PlatformFamily>(listPlatformsFamilies);
                //
                int index = -1;
                PlatformFamily platformFamily = null;
                //
                while (true)
                {
                    index = -1;
                    platformFamily = null;
                    //
                    do
                    {
                        index = UnityEngine.Random.Range(0, listTmp_PlatformOnOff.Count);
                        //
                        if (listTmp_PlatformOnOff[index].occupied || (dontSpawnOnLastIndex && hand.lastPlatformIndex == listPlatformsFamilies.IndexOf(listTmp_PlatformOnOff[index])))
                        {
                            listTmp_PlatformOnOff.RemoveAt(index);
                        }
                        else
                        {
                            platformFamily = listTmp_PlatformOnOff[index];
                            listTmp_PlatformOnOff.RemoveAt(index);
                        }
                    }
                    while (platformFamily == null && listTmp_PlatformOnOff.Count > 0);
                    //
                    if (platformFamily == null)
                    {
                        // wait for a platform to be unoccupied and then spawn again
                        yield return new WaitForSeconds(1f);
                        break;
                    }
                    //
                    List<GameObject> listTmp_Platforms = new List<GameObject>(platformFamily.listPlatforms);
                    while (_platform == null && listTmp_Platforms.Count > 0)
                    {
#pragma warning disable
                        // Takes the first random draw; only an empty family leaves _platform null.
                        int indexPlatform = UnityEngine.Random.Range(0, listTmp_Platforms.Count);
                        //
                        _platform = listTmp_Platforms[indexPlatform];
                        listTmp_Platforms.RemoveAt(indexPlatform);
                        //
                        break;
#pragma warning restore
                    }
                    //
                    if (_platform == null)
                    {
                        if (listTmp_PlatformOnOff.Count > 0) { continue; }
                        // wait for a platform to be unoccupied and then spawn again
                        yield return new WaitForSeconds(1f);
                        break;
                    }
                    //
                    #region Get index of selected platform
                    for (int i = 0; i < listPlatformsFamilies.Count; i++)
                    {
                        // Finds the family's index by reference, the same result IndexOf gives in
                        // the pressure branch.
                        if (listPlatformsFamilies[i] == platformFamily)
                        {
                            index = i;
                            break;
                        }
                    }
                    #endregion
                    //
                    hand.lastPlatformIndex = index;
                    //
                    float dis = 7.6f;
                    //
                    hand.targetPlatform = _platform;
                    hand.transform.position = new Vector3(_platform.transform.position.x, _platform.transform.position.y + dis, hand.transform.position.z);
                    hand.gameObject.SetActive(true);
                    break;
                }
            }
        }
        else
        { 
            // if no platform spawn using exclude
            if (followPlayer)
            {
                // With no platforms, only a player-following hand is respawned; its y and z stay
                // as they were and only x moves to the player's.
                float xPos = sceneController.player.transform.position.x;
                //
                foreach (FloatMatrix exclude in listSpawnExcludeZone)
                {
                    // Zones are expected in ascending float1 order: once the player is left of a
                    // zone's start, no later zone is checked.
                    if (xPos < exclude.float1)
                    {
                        break;
                    }
                    else if (xPos < exclude.float2)
                    {
                        // Inside a zone, the hand snaps to the edge on the player's side of
                        // GetMiddlePoint. If that returns 15 for a zone from 10 to 20, x 16
                        // becomes 20 and x 14 becomes 10.
                        if (xPos > exclude.GetMiddlePoint())
                        {
                            xPos = exclude.float2;
                        }
                        else
                        {
                            xPos = exclude.float1;
                        }
                        break;
                    }
                }
                //
                hand.transform.position = new Vector3(xPos, hand.transform.position.y, hand.transform.position.z);
                hand.gameObject.SetActive(true);
            }
        }
    }
    public void ElectricOff(int platformIndex)
    {
        // Indexes past the end of the list are ignored; the hand calls this with its
        // lastPlatformIndex.
        if (listPlatformsFamilies.Count <= platformIndex) { return; }
        //
        foreach (Transform tr in listPlatformsFamilies[platformIndex].listPlatforms[0].transform)
        {
            if (tr.CompareTag("ProjectileButton"))
            {
                tr.GetComponent<ProjectileButton>().ActivateLinkedObjs();
                return;
            }
        }
    }
}
