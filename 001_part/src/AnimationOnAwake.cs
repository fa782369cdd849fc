/*
 * Sets one named Animator bool to true in Awake, but only when the name is set and the Animator is
 * active and enabled.
 */
using UnityEngine;

// Play parameter "parameterID" = True. 
public class AnimationOnAwake : MonoBehaviour
{
    [SerializeField] string parameterID;

    void Awake()
    {
        if (!string.IsNullOrEmpty(parameterID)) {
            Animator anim = GetComponent<Animator>();
            if (anim.isActiveAndEnabled) {
                anim.SetBool(parameterID,true);
            }
        }
    }
}
