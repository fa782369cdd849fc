/*
 * Runs a timed conversation among the listed enemies through the effect text on each enemy's
 * canvas. Each turn picks a random speaker other than the previous one and a line index other than
 * the previous one. It shows the term built from termID followed by that index, waits
 * dialogueTime, then clears it on the next pass. The talk stops after dialogueCount lines, when a
 * speaker sees or is searching for the player, or on an error.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyDailyTalk : Char_RandomTalk
{
    [Header("Characters")]
    [SerializeField] private List<Enemy> listEnemies;

    /// <summary>
    /// A talk already running is not restarted.
    /// </summary>
    public void Dialogue_Start()
    {
        if (coroutine_Dialogue != null) { return; }
        coroutine_Dialogue = StartCoroutine(Coroutine_Dialogue());
    }

    IEnumerator Coroutine_Dialogue()
    {
        Enemy enemyBefore = null;
        int rand = 0;
        int dialogueCountCur = 0;
        Enemy enemyCur = null;

        int dialogueIndexBefore = -1;
        int dialogueIndexCur = -1;

        // The current speaker and index leave their pools and the previous ones return, so neither
        // repeats back to back; this rotation needs at least two enemies and at least two line
        // indices.
        List<Enemy> listEnemiesTmp = new List<Enemy>(listEnemies);
        List<int> listDialogueIndex = new List<int>();
        for (int i = 1; i <= dialogueCountOnSource; i++) { listDialogueIndex.Add(i); }

        while (true)
        {
            if (enemyBefore != null)
            {
                enemyBefore.eCanvas.ClearEffect();

                // With dialogueCount 3, lines appear on passes one to three and the fourth pass
                // counts to 3 and stops, giving three lines.
                dialogueCountCur++;
                if (dialogueCountCur >= dialogueCount)
                {
                    break;
                }

                // The talk ends when a speaker has noticed the player.
                if (enemyBefore.eyeScript.seingPlayer || enemyBefore.eyeScript.searchingEnemy)
                {
                    break;
                }

                yield return new WaitForSeconds(waitAfterDialogueTime);
            }

            rand = Random.Range(0, listEnemiesTmp.Count);
            enemyCur = listEnemiesTmp[rand];
            listEnemiesTmp.Remove(enemyCur);
            if (enemyBefore != null) { listEnemiesTmp.Add(enemyBefore); }

            enemyBefore = enemyCur;

            rand = Random.Range(0, listDialogueIndex.Count);
            dialogueIndexCur = listDialogueIndex[rand];
            listDialogueIndex.Remove(dialogueIndexCur);
            if (dialogueIndexBefore > -1) { listDialogueIndex.Add(dialogueIndexBefore); dialogueIndexBefore = -1; }
            dialogueIndexBefore = dialogueIndexCur;

            if (enemyCur.eyeScript.seingPlayer || enemyCur.eyeScript.searchingEnemy)
            {
                break;
            }

            if (enemyCur == null) { break; }
            else
            {
                try
                {
                    enemyCur.eCanvas.DailyTalk(termID + dialogueIndexCur.ToString());
                    enemyCur = null;
                }
                catch (System.Exception e)
                {
                    Debug.LogError($"{nameof(EnemyDailyTalk)}.{nameof(Coroutine_Dialogue)}() - {e.Message}");
                    break;
                }
            }

            yield return new WaitForSeconds(dialogueTime);
        }

        // Clears the last speaker's line before the handle is released for the next
        // Dialogue_Start.
        if (enemyBefore != null)
        {
            enemyBefore.eCanvas.ClearEffect();
        }
        coroutine_Dialogue = null;
    }
}
