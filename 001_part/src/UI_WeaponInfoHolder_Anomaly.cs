/*
 * Sizes and shows a bar for three anomaly power entries, keyed by equipment key in serialized
 * dictionaries. SetInitials must run before SetBar_Width. It adds a false visibility entry for
 * each of the three keys not yet present, and the width code reads all three keys directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_WeaponInfoHolder_Anomaly : MonoBehaviour {
    [SerializeField]
    private Image imgBar;

    [SerializeField]
    private GameObject inputHolder;

    public Equipment_UIWeaponInfo_Dictionary list_WeaponInfos;
    [HideInInspector]
    public Equipment_Bool_Dictionary list_WeaponInfos_visibility;

    /// <summary>
    /// Existing entries are left as they are, so calling this again does not reset shown powers.
    /// </summary>
    public void SetInitials() {
        // Init visibility
        if (!list_WeaponInfos_visibility.ContainsKey(SaveData_Equipment_Key.AnomalyPower_Gravity)) {
            list_WeaponInfos_visibility.Add(SaveData_Equipment_Key.AnomalyPower_Gravity, false);
        }
        if (!list_WeaponInfos_visibility.ContainsKey(SaveData_Equipment_Key.AnomalyPower_Wrestler)) {
            list_WeaponInfos_visibility.Add(SaveData_Equipment_Key.AnomalyPower_Wrestler, false);
        }
        if (!list_WeaponInfos_visibility.ContainsKey(SaveData_Equipment_Key.AnomalyPower_Coin)) {
            list_WeaponInfos_visibility.Add(SaveData_Equipment_Key.AnomalyPower_Coin, false);
        }
    }

    public void SetBar_Width() {
        int hiddenCount = 0;

        if (list_WeaponInfos_visibility[SaveData_Equipment_Key.AnomalyPower_Gravity] == false) { hiddenCount++; }
        if (list_WeaponInfos_visibility[SaveData_Equipment_Key.AnomalyPower_Wrestler] == false) { hiddenCount++; }
        if (list_WeaponInfos_visibility[SaveData_Equipment_Key.AnomalyPower_Coin] == false) { hiddenCount++; }

        imgBar.gameObject.SetActive(hiddenCount < 3);
        inputHolder.SetActive(hiddenCount < 3);

        // Each hidden power takes 110 off 512, so one shown power gives 292. The input holder is
        // hidden along with the bar when none are shown.
        imgBar.rectTransform.sizeDelta = new Vector2(512 - 110 * hiddenCount, imgBar.rectTransform.sizeDelta.y);
    }
}
