/*
 * Tests whether a point lies in the rectangle given by an ObjectWithSides, edges included.
 */
using UnityEngine;

public class BloodSpillHolder : MonoBehaviour {

    public Transform bloodSpillParent;


    [SerializeField]
    ObjectWithSides sides;



    public Vector3 GetBloodPos_InsideBorders(Vector3 originalPos)
    {
        Vector3 bloodPos = Vector3.zero;

        if (originalPos.x >= sides.GetPos_SideLeft() &&
            originalPos.x <= sides.GetPos_SideRight() &&
            originalPos.y >= sides.GetPos_SideBottom() &&
            originalPos.y <= sides.GetPos_SideUp())
        {
            // An inside point keeps its x and y but takes this holder's z; an outside point gets
            // Vector3.zero, which callers read as no match.
            bloodPos = new Vector3(originalPos.x, originalPos.y, transform.position.z);
        }


        return bloodPos;
    }
}
