/*
 * Unity component whose Awake callback contains no code, so it adds no behavior.
 */
using UnityEngine;

public class BacktraceEditor : MonoBehaviour
{
    void Awake()
    {
        
    }
}
