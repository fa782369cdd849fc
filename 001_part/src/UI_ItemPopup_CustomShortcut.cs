/*
 * Opens the given item popup with a preset UpgradeInfo and instant-open flag from one
 * parameterless public method.
 */
using UnityEngine;

public class UI_ItemPopup_CustomShortcut : MonoBehaviour {
    [SerializeField]
    private UpgradeInfo info;
    [SerializeField]
    private bool instantOpen;

    [Header("Reference")]
    [SerializeField]
    private UI_ItemPopup itemPopup;

    public void ItemPopup_Activate_Custom() {
        itemPopup.Activate_Custom(info, instantOpen);
    }
}
