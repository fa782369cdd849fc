/*
 * Exposes an Animator reference for other components to use.
 */
using UnityEngine;

public class ArrowDirection : MonoBehaviour
{
    public Animator anim;
}
