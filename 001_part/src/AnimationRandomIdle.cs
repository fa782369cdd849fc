/*
 * Gives each instance's Animator its own random rnd_idle float between 0 and 1 in Awake.
 */
using UnityEngine;

public class AnimationRandomIdle : MonoBehaviour
{
    void Awake()
    {
        Animator anim = GetComponent<Animator>();
        if (anim == null) {
            return;
        }

        float rnd = Random.Range(0f,1f);
        anim.SetFloat("rnd_idle", rnd);
    }
}
