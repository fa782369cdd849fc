using UnityEngine;

public class Ground : MonoBehaviour
{
    [SerializeField]
    private float groundPosY_Diff;


    /// <summary>
    /// Lets the walkable surface sit away from the transform pivot, e.g. pivot y 3 with diff 0.5
    /// gives 3.5.
    /// </summary>
    public float GetGroundPosY()
    {
        //the empty offset is necessary for stair-like grounds
        return transform.position.y + groundPosY_Diff;
    }
}
