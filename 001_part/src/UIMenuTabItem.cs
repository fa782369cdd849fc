/*
 * Switches one tab between its selected and deselected look. Selecting shows the background image,
 * turns the label black, fires the configured event and switches the listed objects on or off.
 * Deselecting only hides the background and turns the label white.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine.TextCore;
using System;
using HawkeyeExt;

public class UIMenuTabItem : MonoBehaviour
{
    #region Components
    [SerializeField] Image imgBG;
    [SerializeField] UITextItem textItem;
    [Header("Event")]
    [SerializeField] UnityEvent events_OnSelect;
    [Header("Enable")]
    [SerializeField] List<GameObject> listEnable;
    [Header("Disable")]
    [SerializeField] List<GameObject> listDisable;
    #endregion

    #region GENERAL
    public void Select_Tab()
    {
        // Any exception, such as a null entry in listEnable or listDisable, is logged with the
        // method name and not rethrown. The steps after the failing one are skipped.
        try
        {
            if (imgBG != null)
            {
                imgBG.gameObject.SetActive(true);
            }
            if (textItem != null && textItem.txtPro != null)
            {
                textItem.txtPro.color = Color.black;
            }

            events_OnSelect?.Invoke();

            foreach (GameObject item in listEnable)
            {
                item.SetActive(true);
            }
            foreach (GameObject item in listDisable)
            {
                item.SetActive(false);
            }
        }
        catch (Exception e)
        {
            Debug.LogError($"UIMenuTabItem - Select_Tab - {e.Message}");
        }
    }
    public void Deselect_Tab()
    {
        try
        {
            if (imgBG != null)
            {
                imgBG.gameObject.SetActive(false);
            }
            if (textItem != null && textItem.txtPro != null)
            {
                textItem.txtPro.color = Color.white;
            }
        }
        catch (Exception e)
        {
            Debug.LogError($"UIMenuTabItem - Deselect_Tab - {e.Message}");
        }
    }
    #endregion
}
