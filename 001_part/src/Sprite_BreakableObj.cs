/*
 * Reactivates the linked BreakableObj by calling ActivateAgain, then enabling its GameObject.
 */
using UnityEngine;

public class Sprite_BreakableObj : MonoBehaviour
{
    [SerializeField] private BreakableObj breakableObj;

    private void BreakableObj_Activate()
    {
        breakableObj.ActivateAgain();
        breakableObj.gameObject.SetActive(true);
    }
}
