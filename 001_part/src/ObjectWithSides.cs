/*
 * Measures an object's extents from four side marker objects, and also runs in edit mode. Awake
 * sets the distances from the center to each side and the full span, but only for an axis whose
 * two markers are both assigned. The getters return the markers' current world coordinates.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ObjectWithSides : MonoBehaviour
{
    public GameObject sideLeft;
    public GameObject sideRight;
    public GameObject sideUp;
    public GameObject sideBottom;

    public float leftWidth;
    public float rightWidth;
    public float width;

    public float upHeight;
    public float bottomHeight;
    public float height;

    private void Awake()
    {
        if (sideLeft != null && sideRight != null)
        {
            // For example, a center x of 5, a left marker at 2 and a right marker at 9 give
            // leftWidth 3, rightWidth 4 and width 7.
            leftWidth = transform.position.x - sideLeft.transform.position.x;
            rightWidth = sideRight.transform.position.x - transform.position.x;
            width = sideRight.transform.position.x - sideLeft.transform.position.x;
        }

        if (sideUp != null && sideBottom != null)
        {
            upHeight = sideUp.transform.position.y - transform.position.y;
            bottomHeight = transform.position.y - sideBottom.transform.position.y;
            height = sideUp.transform.position.y - sideBottom.transform.position.y;
        }
    }


    /// <summary>
    /// The getters read live positions and need their marker assigned, while the width and height
    /// fields keep their Awake values.
    /// </summary>
    public float GetPos_SideLeft()
    {
        return sideLeft.transform.position.x;
    }

    public float GetPos_SideRight()
    {
        return sideRight.transform.position.x;
    }

    public float GetPos_SideUp()
    {
        return sideUp.transform.position.y;
    }

    public float GetPos_SideBottom()
    {
        return sideBottom.transform.position.y;
    }
}
