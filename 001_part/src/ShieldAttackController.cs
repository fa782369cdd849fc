/*
 * Tracks charge bars for three anomaly powers (Gravity, Wrestler, Coin), records which powers the
 * player owns, and fires a power when its bar is full. SetInitials runs its body once: it builds
 * the dictionaries, loads ownership from SaveSystem and sets the UI slider maximums, and most
 * public methods call it first so they don't depend on Start having run. Actions, damage taken and
 * combos add charge through BarFill_Increase, which scales the amount by the cooldown upgrade and
 * clamps it to [0, max]; Bar_Update then stores the value and refreshes the slider. The
 * AnomalyPower methods need the shield input held, the player grounded and the bar full, and they
 * honour the only-anomaly-power restriction.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShieldAttackController : MonoBehaviour
{
    [Header("Bar Fill")]
    [SerializeField] [Range(0f, 10f)] private float barFillValue_Action;
    [SerializeField] [Range(0f, 100f)] private float barFillValue_TakeDamage;
    [SerializeField] [Range(0f, 1f)] private float barFillMultiplier_Combo;

    [Header("Bar Max")]
    [SerializeField] private Equipment_Float_Dictionary list_BarMaxValue;
    /// <summary>
    /// Current charge for each power; -1 means the bar has never been filled.
    /// </summary>
    private Equipment_Float_Dictionary list_BarCurValue;
    private Equipment_Bool_Dictionary list_HasPower;
    /// <summary>
    /// When onlyAnomalyPower is true, this is the only power the AnomalyPower methods will fire.
    /// </summary>
    private SaveData_Equipment_Key onlyAnomalyPower_Type = SaveData_Equipment_Key.Empty;
    private bool onlyAnomalyPower = false;

    private Player pScript;

    private void Start()
    {
        SetInitials();
    }

    /// <summary>
    /// Guarded by pScript, so everything after the first call runs only once; when the player is
    /// flagged past, ownership and bars are not loaded.
    /// </summary>
    public void SetInitials()
    {
        if (pScript != null)
            return;

        pScript = GetComponentInParent<Player>();
        if (pScript.past == true)
            return;

        if (list_HasPower == null)
            list_HasPower = new Equipment_Bool_Dictionary();

        //Fill
        if (list_BarCurValue == null)
            list_BarCurValue = new Equipment_Float_Dictionary();

        // -1 is only added for missing keys, so charge already stored is kept; BarFill_Increase
        // lifts -1 to 0 before adding charge.
        if (list_BarCurValue.ContainsKey(SaveData_Equipment_Key.AnomalyPower_Gravity) == false)
            list_BarCurValue.Add(SaveData_Equipment_Key.AnomalyPower_Gravity, -1);

        if (list_BarCurValue.ContainsKey(SaveData_Equipment_Key.AnomalyPower_Wrestler) == false)
            list_BarCurValue.Add(SaveData_Equipment_Key.AnomalyPower_Wrestler, -1);

        if (list_BarCurValue.ContainsKey(SaveData_Equipment_Key.AnomalyPower_Coin) == false)
            list_BarCurValue.Add(SaveData_Equipment_Key.AnomalyPower_Coin, -1);


        SetPower(SaveData_Equipment_Key.AnomalyPower_Gravity, SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.AnomalyPower_Gravity));
        SetPower(SaveData_Equipment_Key.AnomalyPower_Wrestler, SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.AnomalyPower_Wrestler));
        SetPower(SaveData_Equipment_Key.AnomalyPower_Coin, SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.AnomalyPower_Coin));

        pScript.uiController.UpdateUI_FromSave_AnomalyPower(SaveData_Equipment_Key.AnomalyPower_Gravity, HasPower(SaveData_Equipment_Key.AnomalyPower_Gravity));
        pScript.uiController.UpdateUI_FromSave_AnomalyPower(SaveData_Equipment_Key.AnomalyPower_Wrestler, HasPower(SaveData_Equipment_Key.AnomalyPower_Wrestler));
        pScript.uiController.UpdateUI_FromSave_AnomalyPower(SaveData_Equipment_Key.AnomalyPower_Coin, HasPower(SaveData_Equipment_Key.AnomalyPower_Coin));

        // The slider maximums come from the serialized list_BarMaxValue, so the UI full point
        // matches the value IsPowerReady tests against.
        pScript.uiController.weaponInfoHolder_Anomaly.list_WeaponInfos[SaveData_Equipment_Key.AnomalyPower_Gravity].listSliders[0].maxValue = list_BarMaxValue[SaveData_Equipment_Key.AnomalyPower_Gravity];
        pScript.uiController.weaponInfoHolder_Anomaly.list_WeaponInfos[SaveData_Equipment_Key.AnomalyPower_Wrestler].listSliders[0].maxValue = list_BarMaxValue[SaveData_Equipment_Key.AnomalyPower_Wrestler];
        pScript.uiController.weaponInfoHolder_Anomaly.list_WeaponInfos[SaveData_Equipment_Key.AnomalyPower_Coin].listSliders[0].maxValue = list_BarMaxValue[SaveData_Equipment_Key.AnomalyPower_Coin];
    }

    /// <summary>
    /// Keys that were never set count as not owned.
    /// </summary>
    public bool HasPower(SaveData_Equipment_Key equipment)
    {
        SetInitials();

        if (list_HasPower.Contains(equipment) == false)
            return false;

        return list_HasPower[equipment];
    }

    /// <summary>
    /// Returns -1 for a power the player doesn't own; for an owned power it returns the stored
    /// value, which can itself be -1 if the bar was never filled.
    /// </summary>
    public float GetBarValue_ForSaveData(SaveData_Equipment_Key equipment)
    {
        SetInitials();
        if (HasPower(equipment) == false)
            return -1f;

        return list_BarCurValue[equipment];
    }

    /// <summary>
    /// BarFill_Increase clamps to max, so a bar filled that way is full at exactly its max.
    /// </summary>
    public bool IsPowerReady(SaveData_Equipment_Key equipment)
    {
        if (HasPower(equipment) == false)
            return false;

        return list_BarCurValue[equipment] >= list_BarMaxValue[equipment];
    }

    public bool Get_UseOnlyAnomalyPower() => onlyAnomalyPower;

    /// <summary>
    /// Adds the key the first time, and overwrites it after that.
    /// </summary>
    private void SetPower(SaveData_Equipment_Key equipment, bool value)
    {
        if (list_HasPower.Contains(equipment) == false)
        {
            list_HasPower.Add(equipment, value);
            return;
        }

        list_HasPower[equipment] = value;
    }

    public void Set_UseOnlyAnomalyPower(bool state) => onlyAnomalyPower = state;

    /// <summary>
    /// strParam must exactly match a SaveData_Equipment_Key member name, or Enum.Parse throws; the
    /// chosen power is then fully charged.
    /// </summary>
    public void Set_UseOnlyAnomalyPower_True(string strParam)
    {
        SaveData_Equipment_Key type = (SaveData_Equipment_Key)System.Enum.Parse(typeof(SaveData_Equipment_Key), strParam);

        onlyAnomalyPower_Type = type;
        Set_UseOnlyAnomalyPower(true);

        BarFill_Full(type);
    }

    /// <summary>
    /// Parses the power name the same way as Set_UseOnlyAnomalyPower_True, grants the power, then
    /// shows the item popup for it.
    /// </summary>
    public void GivePlayer_AnomalyPower_WithUI_Event(string strParam)
    {
        SaveData_Equipment_Key type = (SaveData_Equipment_Key)System.Enum.Parse(typeof(SaveData_Equipment_Key), strParam);
        GivePlayer_AnomalyPower(type);

        pScript.uiController.itemPopup.Activate(type);
    }

    public void GivePlayer_AnomalyPower(SaveData_Equipment_Key equipment)
    {
        // Cache before SetInitials, because on a first call SetInitials reloads ownership from the
        // save; SetInitials runs before SetPower so that the list exists.
        SaveSystem.Cache_Equipment(equipment, true);
        SetInitials();
        SetPower(equipment, true);

        // A newly granted power starts with a full bar.
        BarFill_Full(equipment);

        if (equipment == SaveData_Equipment_Key.AnomalyPower_Gravity)
            pScript.uiController.itemPopup.automaticPickup = true;

        pScript.uiController.UpdateUI_FromSave_AnomalyPower(equipment, true);
    }

    /// <summary>
    /// Loads ownership from the save; an owned power gets its bar set straight to max through
    /// Bar_Update, without the upgrade scaling.
    /// </summary>
    public void SetData_FromSave(SaveData_Equipment_Key equipment)
    {
        SetInitials();
        bool equipmentValue = SaveSystem.GetEquipmentResult(equipment);
        SetPower(equipment, equipmentValue);

        if (equipmentValue == false)
            return;

        Bar_Update(equipment, list_BarMaxValue[equipment]);
        pScript.sceneController.uiController.UpdateUI_AnomalyPower(equipment);
    }

    /// <summary>
    /// Adds the same fixed amount to all three bars; charge is stored even for powers the player
    /// doesn't own, but UpdateBarUI leaves their sliders alone.
    /// </summary>
    public void BarFill_Action()
    {
        BarFill_Increase(SaveData_Equipment_Key.AnomalyPower_Gravity, barFillValue_Action);
        BarFill_Increase(SaveData_Equipment_Key.AnomalyPower_Wrestler, barFillValue_Action);
        BarFill_Increase(SaveData_Equipment_Key.AnomalyPower_Coin, barFillValue_Action);
    }

    public void BarFill_TakeDamage()
    {
        BarFill_Increase(SaveData_Equipment_Key.AnomalyPower_Gravity, barFillValue_TakeDamage);
        BarFill_Increase(SaveData_Equipment_Key.AnomalyPower_Wrestler, barFillValue_TakeDamage);
        BarFill_Increase(SaveData_Equipment_Key.AnomalyPower_Coin, barFillValue_TakeDamage);
    }

    /// <summary>
    /// Combo charge is proportional: a combo value of 20 with a multiplier of 0.1 adds 2 before
    /// upgrade scaling.
    /// </summary>
    public void BarFill_Combo(float comboValue)
    {
        float value = comboValue * barFillMultiplier_Combo;

        BarFill_Increase(SaveData_Equipment_Key.AnomalyPower_Gravity, value);
        BarFill_Increase(SaveData_Equipment_Key.AnomalyPower_Wrestler, value);
        BarFill_Increase(SaveData_Equipment_Key.AnomalyPower_Coin, value);
    }

    /// <summary>
    /// Adds max as the increase; with an upgrade multiplier of at least 1, the clamp leaves the bar
    /// at exactly max.
    /// </summary>
    public void BarFill_Full(SaveData_Equipment_Key equipment)
    {
        BarFill_Increase(equipment, list_BarMaxValue[equipment]);
    }

    public void BarFill_Full_All()
    {
        BarFill_Increase(SaveData_Equipment_Key.AnomalyPower_Gravity, list_BarMaxValue[SaveData_Equipment_Key.AnomalyPower_Gravity]);
        BarFill_Increase(SaveData_Equipment_Key.AnomalyPower_Wrestler, list_BarMaxValue[SaveData_Equipment_Key.AnomalyPower_Wrestler]);
        BarFill_Increase(SaveData_Equipment_Key.AnomalyPower_Coin, list_BarMaxValue[SaveData_Equipment_Key.AnomalyPower_Coin]);
    }

    /// <summary>
    /// Zero or negative amounts are ignored. Otherwise, with current 8, max 10, increase 5 and an
    /// upgrade multiplier of 1.2, the increase becomes 6 and the total 14, which is clamped to 10.
    /// </summary>
    private void BarFill_Increase(SaveData_Equipment_Key equipment, float increaseValue)
    {
        if (increaseValue <= 0f)
            return;

        SetInitials();
        increaseValue *= pScript.sceneController.upgradeData.GetUpgradeValue_AnomalyPower_Cooldown();

        if (list_BarCurValue[equipment] < 0f)
            list_BarCurValue[equipment] = 0f;

        float value = list_BarCurValue[equipment] + increaseValue;
        if (value > list_BarMaxValue[equipment])
            value = list_BarMaxValue[equipment];
        else if (value < 0f)
            value = 0f;

        Bar_Update(equipment, value);
    }

    public void Bar_Reset(SaveData_Equipment_Key equipment)
    {
        Bar_Update(equipment, 0f);
        pScript.uiController.UpdateUI_AnomalyPower(equipment);
    }

    /// <summary>
    /// Stores the value as given, with no clamp and no ownership check, then refreshes the slider.
    /// </summary>
    public void Bar_Update(SaveData_Equipment_Key equipment, float newValue)
    {
        SetInitials();
        list_BarCurValue[equipment] = newValue;
        UpdateBarUI(equipment);
    }

    /// <summary>
    /// Does nothing for a power the player doesn't own or a slider that already shows the value, so
    /// filling a full bar again replays no sound. Fill alpha is 0.75 while charging and 1 when
    /// full.
    /// </summary>
    public void UpdateBarUI(SaveData_Equipment_Key equipment)
    {
        SetInitials();
        if (HasPower(equipment) == false)
            return;

        if (pScript.uiController.weaponInfoHolder_Anomaly.list_WeaponInfos[equipment].listSliders[0].value == list_BarCurValue[equipment])
            return;

        pScript.uiController.weaponInfoHolder_Anomaly.list_WeaponInfos[equipment].listSliders[0].value = list_BarCurValue[equipment];

        float alphaValue = 1f;
        if (list_BarCurValue[equipment] < list_BarMaxValue[equipment])
            alphaValue = 0.75f;

        pScript.uiController.weaponInfoHolder_Anomaly.list_WeaponInfos[equipment].GetSliderFillImg().color = new Color(
                pScript.uiController.weaponInfoHolder_Anomaly.list_WeaponInfos[equipment].GetSliderFillImg().color.r,
                pScript.uiController.weaponInfoHolder_Anomaly.list_WeaponInfos[equipment].GetSliderFillImg().color.g,
                pScript.uiController.weaponInfoHolder_Anomaly.list_WeaponInfos[equipment].GetSliderFillImg().color.b,
                alphaValue);

        // Reaching max refreshes the power's UI and plays the availability sound, except at scene
        // start.
        if (list_BarCurValue[equipment] >= list_BarMaxValue[equipment])
        {
            pScript.uiController.UpdateUI_AnomalyPower(equipment);

            if (pScript.sceneController.IsAtSceneStart() == false)
                pScript.sceneController.soundScript.Play_Boomerang_Available();
        }
    }

    /// <summary>
    /// Returns false without sound unless the shield input is held and the player is grounded.
    /// Readiness is checked before the only-power restriction, so an empty bar plays the
    /// unavailable sound even when another power is required.
    /// </summary>
    public bool AnomalyPower_Gravity()
    {
        SetInitials();
        if (Singleton<UserInput>.Instance._shield.IsPressed() == false || pScript.cController.m_Grounded == false)
            return false;

        if (IsPowerReady(SaveData_Equipment_Key.AnomalyPower_Gravity) == false)
        {
            pScript.sceneController.soundScript.Play_Boomerang_Unavailable();
            return false;
        }

        if (onlyAnomalyPower == true && onlyAnomalyPower_Type != SaveData_Equipment_Key.AnomalyPower_Gravity)
            return false;

        pScript.actionInMemory = ActionInMemoryType.Empty;
        pScript.Melee(MeleeAttackType.AnomalyPower_Gravity);
        return true;
    }

    /// <summary>
    /// Wrestler power, started as a melee attack of type AnomalyPower_Wrestler.
    /// </summary>
    public bool AnomalyPower_Melee()
    {
        SetInitials();
        if (Singleton<UserInput>.Instance._shield.IsPressed() == false || pScript.cController.m_Grounded == false)
            return false;

        if (IsPowerReady(SaveData_Equipment_Key.AnomalyPower_Wrestler) == false)
        {
            pScript.sceneController.soundScript.Play_Boomerang_Unavailable();
            return false;
        }

        if (onlyAnomalyPower == true && onlyAnomalyPower_Type != SaveData_Equipment_Key.AnomalyPower_Wrestler)
            return false;

        pScript.actionInMemory = ActionInMemoryType.Empty;
        pScript.Melee(MeleeAttackType.AnomalyPower_Wrestler);
        return true;
    }

    /// <summary>
    /// Coin power, which starts through Fire_Start instead of Melee.
    /// </summary>
    public bool AnomalyPower_Coin()
    {
        SetInitials();
        if (Singleton<UserInput>.Instance._shield.IsPressed() == false || pScript.cController.m_Grounded == false)
            return false;

        if (IsPowerReady(SaveData_Equipment_Key.AnomalyPower_Coin) == false)
        {
            pScript.sceneController.soundScript.Play_Boomerang_Unavailable();
            return false;
        }

        if (onlyAnomalyPower == true && onlyAnomalyPower_Type != SaveData_Equipment_Key.AnomalyPower_Coin)
            return false;

        pScript.actionInMemory = ActionInMemoryType.Empty;
        pScript.Fire_Start(true, ActionInMemoryType.AnomalyPower_Coin);
        return true;
    }
}
