/*
 * Merges pairs of nearby enemies into one. AddToMerge rejects a pair if either enemy is already
 * merging, if the disabled lists forbid the result, or if the two are too far apart; otherwise it
 * records both in inMergeList and starts MergeCoroutine. That coroutine waits until neither enemy
 * is attacking or moving vertically, then ticks every mergeCheckTimeRate seconds while both stay
 * in range and flagged inMerge. On the final tick it spawns the result at their midpoint, carries
 * over health, shield, poison, facing, trigger links and keycards, and destroys the originals.
 * BreakMerge releases a pair when a merge fails midway.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

using Random = UnityEngine.Random;


public class EnemyMergeController : MonoBehaviour
{
    [Header("Activation")]
    public bool mergeSystemActive;
    [Tooltip("For level 1 or below enemies.")]
    [SerializeField] private List<EnemyType> listDisabledResult_Lvl1;
    [Tooltip("For level 2 or above enemies.")]
    [SerializeField] private List<EnemyType> listDisabledResult;

    [Header("Detail")]
    [SerializeField] private float maxMergeRange;
    [Tooltip("Merging time is calculating by mergeCountdown/mergeCheckTimeRate. Enemies are shaking while mergeCountdown is active.")]
    [SerializeField] private int mergeCountdown;
    [Tooltip("MergeCoroutine update rate.")]
    [SerializeField] private float mergeCheckTimeRate;

    [Header("Impact")]
    [SerializeField][Range(0, 1f)] private float slowTimeValue;
    [SerializeField][Range(0, 1f)] private float slowTimeLength;
    [SerializeField][Range(-5, 5f)] private float zoomDiff;
    [SerializeField][Range(0, 1f)] private float zoomDuration;

    // other vars
    private Coroutine slowTimeCoroutine;
    /// <summary>
    /// Holds the Enemy objects currently merging, so an enemy is never put into two merges at once.
    /// Entries leave the list when a merge completes or breaks.
    /// </summary>
    private ArrayList inMergeList;
    private SceneController sceneScript;
    private EnemyController eController;

    // methods

    void Awake()
    {
        // scene check
        GameObject _mainCam = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneScript = _mainCam.GetComponent<SceneController>();

        eController = GetComponent<EnemyController>();

        inMergeList = new ArrayList();
    }

    public bool IsEnemyInMergeList(Enemy eScript)
    {
        return inMergeList.Contains(eScript);
    }
    bool IsMergeResultAllowed(EnemyController.EnemyTypeLevel enemyTypeLevel)
    {
        return IsMergeResultAllowed(enemyTypeLevel.enemyType, enemyTypeLevel.level);
    }
    /// <summary>
    /// Empty is never allowed. Level 1 or below checks listDisabledResult_Lvl1 and any higher level
    /// checks listDisabledResult, so the same type can be allowed at one level and barred at
    /// another.
    /// </summary>
    bool IsMergeResultAllowed(EnemyType enemyType, int lvl)
    {
        if (enemyType == EnemyType.Empty) // if result is empty then no need to check anything
        {
            return false;
        }

        if (lvl <= 1)
        {
            return !listDisabledResult_Lvl1.Contains(enemyType);
        }
        else
        {
            return !listDisabledResult.Contains(enemyType);
        }
    }
    /// <summary>
    /// The fixed pairings ignore the disabled lists here; AddToMerge applies IsMergeResultAllowed
    /// afterwards. Any pair not listed, such as Pistol with Shotgun, falls through to an Empty
    /// result, which AddToMerge then rejects.
    /// </summary>
    EnemyController.EnemyTypeLevel GetMergeResultType(Enemy e1, Enemy e2)
    {
        if (e1.type == EnemyType.Melee && e2.type == EnemyType.Melee) // melee + melee = lvl2 melee no matter what result be is disabled or not
        {
            return new EnemyController.EnemyTypeLevel(EnemyType.Melee, 2);
        }
        else if ((e1.type == EnemyType.Melee && e2.type == EnemyType.Pistol) || (e1.type == EnemyType.Pistol && e2.type == EnemyType.Melee)) // melee + pistol = lvl2 pistol_speedy no matter what result be is disabled or not
        {
            return new EnemyController.EnemyTypeLevel(EnemyType.PistolSpeedy, 2);
        }
        else if ((e1.type == EnemyType.Melee && e2.type == EnemyType.Shotgun) || (e1.type == EnemyType.Shotgun && e2.type == EnemyType.Melee)) // melee + shotgun = lvl3 shotgun_speedy no matter what result be is disabled or not
        {
            return new EnemyController.EnemyTypeLevel(EnemyType.ShotgunSpeedy, 3);
        }
        else if (e1.type == EnemyType.Shotgun && e2.type == EnemyType.Shotgun) // shotgun + shotgun = lvl3 shotgun no matter what result be is disabled or not
        {
            return new EnemyController.EnemyTypeLevel(EnemyType.Shotgun, 3);
        }
        else if (e1.type == EnemyType.Pistol && e2.type == EnemyType.Pistol) // pistol + pistol = lvl2 pistol no matter what result be is disabled or not
        {
            return new EnemyController.EnemyTypeLevel(EnemyType.Pistol, 2);
        }
        else if (e1.type == EnemyType.Basic && e2.type == EnemyType.Basic) // basic + basic depends on chances of the results
        {
            int _chanceCheck = 0;
            // Each allowed result gets an inclusive slice stacked after the previous ones. With
            // all three allowed, the slices are Melee 0 to 45, Pistol 45 to 80 and Shotgun 80 to
            // 100.
            Dictionary<EnemyType, Vector2> _chanceDict = new Dictionary<EnemyType, Vector2>(); // counting from 0

            if (IsMergeResultAllowed(EnemyType.Melee, 1) == true)
            {
                _chanceDict.Add(EnemyType.Melee, new Vector2(_chanceCheck, _chanceCheck + 45)); // %45 melee chance
                _chanceCheck += 45;
            }
            if (IsMergeResultAllowed(EnemyType.Pistol, 1) == true)
            {
                _chanceDict.Add(EnemyType.Pistol, new Vector2(_chanceCheck, _chanceCheck + 35)); // %35 pistol chance
                _chanceCheck += 35;
            }
            // Shotgun is checked at level 2 because a Basic pair yields a level 2 Shotgun, which
            // matches the level set in the loop below.
            if (IsMergeResultAllowed(EnemyType.Shotgun, 2) == true)
            {
                _chanceDict.Add(EnemyType.Shotgun, new Vector2(_chanceCheck, _chanceCheck + 20)); // %20 shotgun chance
                _chanceCheck += 20;
            }

            if (_chanceCheck <= 0) // means that all results are in the disabled list
            {
                return new EnemyController.EnemyTypeLevel(EnemyType.Empty, 1);
            }

            // Random.Range with int arguments excludes the upper bound, so the roll runs from 0 to
            // _chanceCheck inclusive. A roll on a shared edge, such as 45, lies in two slices, and
            // the first key the loop reaches wins.
            int _random = Random.Range(0, _chanceCheck + 1);

            foreach (EnemyType _result in _chanceDict.Keys)
            {
                if (_chanceDict[_result].x <= _random && _chanceDict[_result].y >= _random)
                {
                    int _lvl = 1;

                    if (_result == EnemyType.Shotgun)
                    {
                        _lvl = 2;
                    }

                    return new EnemyController.EnemyTypeLevel(_result, _lvl);
                }
            }
        }

        // error or is it empty result
        return new EnemyController.EnemyTypeLevel(EnemyType.Empty, 1);
    }
    GameObject GetMergeResultPrefab(EnemyController.EnemyTypeLevel enemyTypeLevel)
    {
        return eController.GetEnemyPrefab(enemyTypeLevel.enemyType, enemyTypeLevel.level).gameObject;
    }

    /// <summary>
    /// Does nothing while the system is off or while either enemy is already merging. The result
    /// check runs before the range check. For two Basic enemies, GetMergeResultType rolls once here
    /// and again when the merge completes.
    /// </summary>
    public void AddToMerge(Enemy e1, Enemy e2)
    {
        if (mergeSystemActive == false)
        {
            return;
        }

        if (inMergeList.Contains(e1) == false && inMergeList.Contains(e2) == false) // if enemies are not in merge list
        {
            if (IsMergeResultAllowed(GetMergeResultType(e1, e2)) == false) // checking if the result is at the disabled result list. if so there's nothing to do
            {
                return;
            }
            if (IsInRange(e1, e2) == false) // checking if the enemies are in range
            {
                return;
            }

            inMergeList.Add(e1);
            inMergeList.Add(e2);

            StartCoroutine(MergeCoroutine(e1, e2));
        }
    }

    /// <summary>
    /// Phase one polls until the pair is ready or the merge is dropped; phase two counts ticks
    /// until the countdown ends. C# does not allow yield inside a try that has a catch, so each try
    /// wraps only the work between yields, and _step in the log names the stage that threw.
    /// </summary>
    IEnumerator MergeCoroutine(Enemy e1, Enemy e2)
    {
        int _step = 0;

        // before it starts merging, we want the enemies to get close to each other first, then merge
        bool _mergeActive = false;

        EffectAnimation _mergeEffect = null;
        while (_mergeActive == false)
        {
            // Unity's overloaded equality treats destroyed objects as null, so this also catches
            // an enemy destroyed while waiting.
            if (e1 == null || e2 == null) // if something happens to enemies
            {
                _step = 1;
                try
                {
                    if (e1 != null)
                    {
                        inMergeList.Remove(e1);
                        e1.MergeDisable();
                    }
                    if (e2 != null)
                    {
                        inMergeList.Remove(e2);
                        e2.MergeDisable();
                    }
                }
                catch (Exception er)
                {
                    Debug.LogError("MergeCoroutine - Step: " + _step + " - " + er.Message);
                }
                yield break;
            }
            else if (IsInRange(e1, e2) == true) // if enemies are close to each other
            {
                // An attack or a vertical speed above 0.2 either way delays the merge.
                if (e1.attackController.IsAnyAttackActiveWithoutRecover() || e2.attackController.IsAnyAttackActiveWithoutRecover() || ((e1.groundController.yVelocity < -0.2f || e1.groundController.yVelocity > 0.2f) || (e2.groundController.yVelocity < -0.2f || e2.groundController.yVelocity > 0.2f))) // still attacking?
                {
                    // The pair is rechecked once per physics step, so it can drift out of range
                    // and drop the merge while waiting.
                    yield return new WaitForFixedUpdate();
                }
                else
                {
                    _step = 2;
                    try
                    {
                        // This is set first inside the try, so the loop ends even if spawning the
                        // effect throws. _mergeEffect may then stay null, which is why later code
                        // checks it.
                        _mergeActive = true;

                        // The effect sits halfway between the two enemies horizontally, 0.25 above
                        // e1 and 0.1 lower in z. It is parented to e1 so it follows the merge.
                        float _effectPosX = (e1.transform.position.x + e2.transform.position.x) / 2;
                        GameObject _effectObj = sceneScript.objectPool.GetObj_Effect(EffectType.EnemyMerge, 1, _effectPosX, e1.transform.position.y + 0.25f, e1.transform.position.z - 0.1f);
                        _mergeEffect = _effectObj.GetComponent<EffectAnimation>();
                        _mergeEffect.Sound_Play_Merge_Merging();

                        e1.CancelActions();
                        e2.CancelActions();

                        _effectObj.transform.SetParent(e1.transform);
                    }
                    catch (Exception er)
                    {
                        Debug.LogError("MergeCoroutine - Step: " + _step + " - " + er.Message);
                    }
                }
            }
            else // if enemies far away from each other
            {
                // The pair fell out of range before merging began. Both leave the list and are
                // released, with no shake or effect to stop yet.
                inMergeList.Remove(e1);
                inMergeList.Remove(e2);

                e1.MergeDisable();
                e2.MergeDisable();

                yield break;
            }
        }

        _step = 3;
        try
        {
            // inMerge is checked on every tick below, so other code clearing it on either enemy
            // breaks the merge.
            e1.inMerge = true;
            e2.inMerge = true;

            e1.SharpStop();
            e2.SharpStop();
        }
        catch (Exception er)
        {
            Debug.LogError("MergeCoroutine - Step: " + _step + " - " + er.Message);
        }
        int _curCount = 0;

        while(_mergeActive == true)
        {
            // Total merge time is roughly mergeCheckTimeRate times the calculated countdown: a
            // rate of 0.5 and a countdown of 4 finish after about 2 seconds.
            yield return new WaitForSeconds(mergeCheckTimeRate);

            if (e1 == null || e2 == null)
            {
                BreakMerge(e1, e2, _mergeEffect);
                yield break;
            }
            if (IsInRange(e1, e2) == false)
            {
                BreakMerge(e1, e2, _mergeEffect);
                yield break;
            }
            if (e1.inMerge == false || e2.inMerge == false)
            {
                BreakMerge(e1, e2, _mergeEffect);
                yield break;
            }

            _curCount++;
            // The shake starts only on the first tick and runs for each enemy's own shakeDuration;
            // BreakMerge stops it early.
            if (_curCount == 1) // ilk shake
            {
                e1.shakeScript.ShakeIt(e1.shakeScript.shakeDuration, e1.shakeScript.shakeAmountFix, Vector2.zero);
                e2.shakeScript.ShakeIt(e2.shakeScript.shakeDuration, e2.shakeScript.shakeAmountFix, Vector2.zero);
            }

            if (_curCount >= DifficultyValues.Calculate_MergeCountdown(mergeCountdown))
            {
                _step = 4;
                try
                {
                    // final steps
                    inMergeList.Remove(e1);
                    inMergeList.Remove(e2);

                    // finding new health share
                    float _health1Percentage = e1.health * 100 / e1.healthMax;
                    // Health is averaged as percentages, not raw values. For example, 50 of 100
                    // and 30 of 60 are both 50 percent, so the result spawns at half of its own
                    // healthMax.
                    float _health2Percentage = e2.health * 100 / e2.healthMax;
                    float _newHealthPercentage = (_health1Percentage + _health2Percentage) / 2;

                    // creating pos vector of new enemy
                    Vector3 _newPos = new Vector3((e1.transform.position.x + e2.transform.position.x) / 2, (e1.transform.position.y + e2.transform.position.y) / 2, e1.transform.position.z);

                    // find new enemy by result type
                    EnemyController.EnemyTypeLevel _resultTypeLevel = GetMergeResultType(e1, e2);

                    // Creating new enemy
                    GameObject _newEnemyObj = UnityUtils.InstantiateDisabled(GetMergeResultPrefab(_resultTypeLevel), _newPos, Quaternion.identity, null);
                    Enemy _newEScript = _newEnemyObj.GetComponent<Enemy>();
                    // createdWithMerge is set before SetActive(true) enables the object. The
                    // result type used for the prefab was worked out anew, not taken from
                    // AddToMerge.
                    _newEScript.createdWithMerge = true;
                    _newEnemyObj.SetActive(true);

                    // applying health
                    _newEScript.Health_Set(_newHealthPercentage * _newEScript.healthMax / 100);

                    // setting shield
                    if (e1.eShield.GetHasShield() || e2.eShield.GetHasShield())
                    {
                        // An unshielded partner counts as an empty shield.
                        float _shield1Per = e1.eShield.GetHasShield() ? e1.eShield.GetShieldHealth() * 100 / e1.eShield.GetShieldHealthMax() : 0;
                        float _shield2Per = e2.eShield.GetHasShield() ? e2.eShield.GetShieldHealth() * 100 / e2.eShield.GetShieldHealthMax() : 0;

                        // A full shield paired with an unshielded partner gives (100 + 0) / 2, so
                        // the new enemy starts at 50 percent of its shield maximum.
                        float _newShieldPer = (_shield1Per + _shield2Per) / 2;

                        _newEScript.eShield.SetShieldHealth(_newShieldPer * _newEScript.eShield.GetShieldHealthMax() / 100);
                    }

                    // poison situation
                    if (e1.Poison_Get() || e2.Poison_Get())
                    {
                        _newEScript.Poison_Apply();
                    }

                    // flip
                    if (e1.transform.localScale.x < 0)
                    {
                        // Only e1's facing is copied: a negative x scale on e1 flips the new
                        // enemy.
                        _newEScript.Flip(0);
                    }

                    // new enemy is spotting the player
                    _newEScript.eyeScript.SeePlayer();

                    // canMove control
                    if (e1.canMove == false || e2.canMove == false)
                    {
                        // If either original was unable to move, the merged enemy cannot move
                        // either.
                        _newEScript.canMove = false;
                    }

                    // adding enemy obj to portal controller at tutorial if there's any
                    if (sceneScript.portalScript != null)
                    {
                        sceneScript.portalScript.AddToEnemyList(_newEnemyObj);
                    }

                    // checking tags to replace with new enemy
                    sceneScript.TriggerByDead_ReplaceEnemy(e1, _newEScript);
                    // Here and in the calls that follow, every reference to e1 and e2 in death
                    // triggers, checkpoints and spawn triggers is pointed at the new enemy before
                    // the originals are destroyed below.
                    sceneScript.TriggerByDead_ReplaceEnemy(e2, _newEScript);

                    // checkpoint system
                    sceneScript.Checkpoint_ReplaceEnemy(e1, _newEScript);
                    sceneScript.Checkpoint_ReplaceEnemy(e2, _newEScript);
                    CheckTriggers(_newEScript, e1, e2);

                    // keycards
                    KeycardType_Bool_Dictionary _cardsOnPocket = new KeycardType_Bool_Dictionary();
                    List<Keycard_Pocket.KeycardEvent> _cardsOnTake = new List<Keycard_Pocket.KeycardEvent>();
                    List<InteractablePanel> _panelsToCheck = new List<InteractablePanel>();

                    // e1's keycard data takes priority. e2 only fills a collection that is still
                    // empty, so when both enemies have entries, only e1's are used.
                    if (e1.keycardPocket != null)
                    {
                        _cardsOnPocket = e1.keycardPocket.Get_KeycardOnPocket();
                        _cardsOnTake = e1.keycardPocket.Get_KeycardOnTakeEvents();
                        _panelsToCheck = e1.keycardPocket.Get_InteractablePanelToCheck();
                    }
                    if (e2.keycardPocket != null)
                    {
                        if (_cardsOnPocket.Count <= 0)
                        {
                            _cardsOnPocket = e2.keycardPocket.Get_KeycardOnPocket();
                        }
                        if (_cardsOnTake.Count <= 0)
                        {
                            _cardsOnTake = e2.keycardPocket.Get_KeycardOnTakeEvents();
                        }
                        if (_panelsToCheck.Count <= 0)
                        {
                            _panelsToCheck = e2.keycardPocket.Get_InteractablePanelToCheck();
                        }
                    }

                    if (_cardsOnPocket.Count > 0)
                    {
                        _newEScript.keycardPocket.Set_KeycardOnPocket(_cardsOnPocket);
                    }
                    if (_cardsOnTake.Count > 0)
                    {
                        _newEScript.keycardPocket.Set_KeycardOnTakeEvents(_cardsOnTake);
                    }
                    if (_panelsToCheck.Count > 0)
                    {
                        _newEScript.keycardPocket.Set_InteractablePanelToCheck(_panelsToCheck);
                    }

                    // After-merge events fire while the originals still exist, before they are
                    // destroyed below.
                    e1.event_AfterMerge?.Invoke();
                    e2.event_AfterMerge?.Invoke();

                    // The merging sound stops before the completion sound plays. The effect is
                    // unparented before its end animation so that destroying e1, its parent, does
                    // not take it along.
                    if (_mergeEffect != null && _mergeEffect.GetSoundEffect().isValid())
                    {
                        sceneScript.soundScript.StopEventInstance(_mergeEffect.GetSoundEffect());
                    }
                    sceneScript.soundScript.Play_Merge_Complete(_newEnemyObj.transform.position);

                    if (_mergeEffect != null)
                    {
                        _mergeEffect.transform.SetParent(null);
                        _mergeEffect.TriggerAnimation("end");
                    }

                    // destroying previous enemies
                    Destroy(e1.gameObject);
                    Destroy(e2.gameObject);
                }
                catch (Exception er)
                {
                    Debug.LogError("MergeCoroutine - Step: " + _step + " - " + er.Message);
                }

                yield break;
            }
        }
    }

    /// <summary>
    /// Only horizontal distance counts because y is zeroed, so enemies stacked vertically count as
    /// in range. Any exception, such as reading a destroyed enemy's transform, reads as out of
    /// range.
    /// </summary>
    bool IsInRange(Enemy e1, Enemy e2)
    {
        try
        {
            Vector2 _posOne = new Vector2(e1.transform.position.x, 0);
            Vector2 _posTwo = new Vector2(e2.transform.position.x, 0);

            float _distance = Vector2.Distance(_posOne, _posTwo);

            if (_distance <= maxMergeRange)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        catch (Exception)
        {
            return false;
        }
    }
    /// <summary>
    /// Scans every spawn trigger and swaps any entry holding either old enemy for the new one, in
    /// both parallel lists. The inner loop stops early only once both old enemies have been found
    /// in the same trigger.
    /// </summary>
    void CheckTriggers(Enemy newEnemy, Enemy oldEnemy1, Enemy oldEnemy2)
    {
        for (int i = 0; i < sceneScript.enemySpawnTriggerList.Count; i++)
        {
            bool isEnemy1Checked = false;
            bool isEnemy2Checked = false;

            for (int a = 0; a < sceneScript.enemySpawnTriggerList[i].enemyScriptCheckList.Count; a++)
            {
                Enemy _eCheck = sceneScript.enemySpawnTriggerList[i].enemyScriptCheckList[a];

                if (_eCheck == oldEnemy1 || _eCheck == oldEnemy2)
                {
                    if (_eCheck == oldEnemy1)
                    {
                        isEnemy1Checked = true;
                    }
                    else if (_eCheck == oldEnemy2)
                    {
                        isEnemy2Checked = true;
                    }

                    _eCheck = newEnemy;
                    sceneScript.enemySpawnTriggerList[i].enemyScriptCheckList[a] = newEnemy;
                    sceneScript.enemySpawnTriggerList[i].enemyCheckList[a] = newEnemy.gameObject;
                }

                if (isEnemy1Checked && isEnemy2Checked)
                    break;
            }
        }
    }
    /// <summary>
    /// Either enemy may already be gone. Each remaining enemy leaves the list, is released with
    /// MergeDisable and has its shake stopped. The effect is ended as it is at completion, and
    /// every break adds one to the MergeBreak achievement progress.
    /// </summary>
    void BreakMerge(Enemy e1, Enemy e2, EffectAnimation mergeEffect)
    {
        if(e1 != null)
        {
            inMergeList.Remove(e1);
            e1.MergeDisable();
            e1.shakeScript.ShakeStop();
        }
        if(e2 != null)
        {
            inMergeList.Remove(e2);
            e2.MergeDisable();
            e2.shakeScript.ShakeStop();
        }
        if(mergeEffect != null && mergeEffect.GetSoundEffect().isValid())
        {
            sceneScript.soundScript.StopEventInstance(mergeEffect.GetSoundEffect());
        }
        if (mergeEffect != null)
        {
            mergeEffect.transform.SetParent(null);
            mergeEffect.TriggerAnimation("end");
        }

        // achievement progress
        AchievementManager.Achievement_CachedProgress_Increase(AchievementID.MergeBreak, AchievementID.MergeBreak_Progress, AchievementID.MergeBreak_ProgressGoal, 1);
    }

    /// <summary>
    /// The stored handle stops a second call from stacking another slowdown while one is still
    /// running.
    /// </summary>
    public void BreakMergeEffect()
    {
        if (slowTimeCoroutine == null)
        {
            slowTimeCoroutine = StartCoroutine(BreakMergeEffectCoroutine());
        }
    }
    /// <summary>
    /// Skipped entirely while paused. The wait uses real time because Time.timeScale is lowered.
    /// Time scale goes back to 1 only if the game was not paused in the meantime, but the zoom back
    /// runs either way.
    /// </summary>
    private IEnumerator BreakMergeEffectCoroutine()
    {
        if (sceneScript.uiController.paused == false)
        {
            sceneScript.camScript.Zoom(sceneScript.camScript.defaultUnitSize + zoomDiff, zoomDuration, sceneScript.pScript.meleeScript.zoomMaxSpeed);
            Time.timeScale = slowTimeValue;

            yield return new WaitForSecondsRealtime(slowTimeLength);

            if (sceneScript.uiController.paused == false)
            {
                Time.timeScale = 1;
            }

            sceneScript.camScript.Zoom(sceneScript.camScript.defaultUnitSize, zoomDuration, sceneScript.pScript.meleeScript.zoomMaxSpeed);
        }

        slowTimeCoroutine = null;
    }

    // Other methods - for callers

    public void RemoveFromDisabledResult_Str(string enemyTypeStr)
    {
        EnemyType _retrievedType;
        // If parsing fails, TryParse leaves the enum's default value, and that value is what gets
        // removed.
        Enum.TryParse(enemyTypeStr, out _retrievedType);

        RemoveFromDisabledResult(_retrievedType);
    }
    /// <summary>
    /// Only listDisabledResult changes, here and in ClearDisabledResultList; nothing in this class
    /// alters listDisabledResult_Lvl1.
    /// </summary>
    public void RemoveFromDisabledResult(EnemyType enemyType)
    {
        if (listDisabledResult.Contains(enemyType) == false)
        {
            return;
        }

        listDisabledResult.Remove(enemyType);
    }
    public void MergeSystemActiveState_Toggle(bool state)
    {
        mergeSystemActive = state;
    }
    public void ClearDisabledResultList()
    {
        listDisabledResult.Clear();
    }
}
