/*
 * Asks each listed text item to redo its from-start setup: active items call Set_FromStart(true)
 * now, and inactive ones only get setFromStart set.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMenuInputsParent : MonoBehaviour
{
    [SerializeField] private List<UITextItem> listTextItems;

    public void Set_InputItems_Again()
    {
        foreach (UITextItem item in listTextItems)
        {
            if (item.gameObject.activeInHierarchy == false)
            {
                item.setFromStart = true;
            }
            else
            {
                item.Set_FromStart(true);
            }
        }
    }
}
