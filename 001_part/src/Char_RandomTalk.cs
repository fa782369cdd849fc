/*
 * Holds Inspector-set settings for timed random dialogue and a handle to its running coroutine,
 * which Dialogue_Stop halts.
 */
using UnityEngine;

public class Char_RandomTalk : MonoBehaviour
{
    [Header("String ID")]
    [SerializeField] protected string termID;

    [Header("Dialogue Source")]
    [Tooltip("Term count on I2 resource.")]
    [SerializeField][Range(0, 20)] protected int dialogueCountOnSource;

    [Header("Values")]
    [SerializeField][Range(0, 10)] protected float dialogueTime;
    [SerializeField][Range(0, 10)] protected float waitAfterDialogueTime;

    [Header("Dialogue Details")]
    [SerializeField][Range(0, 1000)] protected float dialogueCount;
    protected Coroutine coroutine_Dialogue;

    public void Dialogue_Stop()
    {
        // Returning early when no coroutine is stored lets this be called repeatedly, and clearing
        // the handle keeps a later call from stopping a stale coroutine.
        if (coroutine_Dialogue == null)
            return;

        StopCoroutine(coroutine_Dialogue);
        coroutine_Dialogue = null;
    }
}
