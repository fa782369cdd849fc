/*
 * While the object is enabled, a coroutine checks the listed triggers at an interval drawn once
 * per enable between 0.8 and 1.2 s. Each check fires the first trigger that passes its roll and
 * then waits waitTimeAfterRandomize extra seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationRandomize : MonoBehaviour
{
    [Header("Timing")]
    [SerializeField] [Range(0.1f,10f)] [Tooltip("Wait time after randomized animation played.")] float waitTimeAfterRandomize = 4f;

    [Header("Values")]
    [SerializeField] List<AnimationRandomizedItem> listAnim = new List<AnimationRandomizedItem>();

    Animator anim;

    [System.Serializable]
    class AnimationRandomizedItem {
        public string animName; // Trigger
        [Range(0f,100f)] public float randomPercentage;
    }

    void OnEnable()
    {
        if (anim == null) {
            anim = GetComponent<Animator>();
        }

        if (listAnim.Count > 0) {
            float randomSec = Random.Range(0.8f,1.2f);
            StartCoroutine(UpdateSlow(randomSec));
        }
    }

    IEnumerator UpdateSlow(float updateRate) {
        while (true) {
            yield return new WaitForSeconds(updateRate);

            foreach (AnimationRandomizedItem item in listAnim) {
                // The roll is an integer from 0 to 100 inclusive, so 100% always fires and 0%
                // fires on a roll of 0. Earlier entries take precedence.
                int rnd = Random.Range(0,101);
                if (item.randomPercentage >= rnd) {
                    anim.SetTrigger(item.animName);
                    yield return new WaitForSeconds(waitTimeAfterRandomize);
                    break;
                }
            }
        }
    }
}
