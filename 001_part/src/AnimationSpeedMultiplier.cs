/*
 * Each time the object is enabled, sets the Animator float anim_speed to a random value between
 * the x and y of animSpeedMultipler.
 */
using UnityEngine;

public class AnimationSpeedMultiplier : MonoBehaviour
{
    [Tooltip("Animator param name: anim_speed. Type: float.")]
    [SerializeField] Vector2 animSpeedMultipler;

    Animator anim;
    void SetInitials() {
        if (anim != null) {
            return;
        }
        anim = GetComponent<Animator>();
    }

    void OnEnable()
    {
        SetInitials();
        if (anim == null) {
            return;
        }

        anim.SetFloat("anim_speed",Random.Range(animSpeedMultipler.x,animSpeedMultipler.y));
    }
}
