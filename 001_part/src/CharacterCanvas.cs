/*
 * Keeps a character canvas from showing mirrored: ScaleAdjust flips the local x scale when the
 * world x scale is not positive, and SetInitials picks the override or the parent transform.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterCanvas : MonoBehaviour
{
    [SerializeField] private Transform parentOverride;
    private Transform topParent;

    private void SetInitials()
    {
        if (parentOverride != null)
        {
            topParent = parentOverride;
            return;
        }

        topParent = transform.parent;
    }

    public void ScaleAdjust()
    {
        // For example, a parent scale of -1 and a local scale of 1 give a world scale of -1, so
        // the local scale becomes -1 and the world scale is 1 again.
        if (transform.lossyScale.x > 0)
            return;


        transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
    }
}
