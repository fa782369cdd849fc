/*
 * Drives one slot of the upgrade menu, filled either from upgrade data or from equipment data.
 * SetData reads the save system to decide whether the player owns the item, whether progress and
 * tier allow it, what it costs and in which currency. It then sets the frame colour, icon, fill
 * slider, count badge and shine animation. BuyUpgrade relies on the cost and currencyType left by
 * the last upgrade SetData call; it charges the matching balance, records and saves the purchase,
 * and asks the parent menu to refresh.
 */
using HawkeyeExt;
using UnityEngine;
using UnityEngine.UI;

public class UIUpgradeItem : MonoBehaviour
{
    #region Detail
    [Header("Detail")]
    public UpgradeItemType upgradeItemType;
    public SaveData_Equipment_Key equipmentItemType;
    public int tierLvl;
    [HideInInspector] public int cost;
    [HideInInspector] public CurrencyType currencyType;
    #endregion

    #region Components
    [Header("Component")]
    [SerializeField] UITextItem txtName;
    [SerializeField] Image imgFrame;
    [SerializeField] Animator animFrame;
    [SerializeField] Image imgActive;
    [SerializeField] Image imgIcon;
    [SerializeField] Slider sliderFill;
    [SerializeField] Image sliderFill_Img;
    [SerializeField] UITextItem txtCount;
    [Header("Color")]
    [SerializeField] Color clrFrameActive;
    [SerializeField] Color clrFrameBuyable;

    [Header("Parent")]
    public UIUpgradeMenu parentMenu;
    #endregion

    #region Hystory
    /// <summary>
    /// For upgrades, unlockedByProgress is true when no progress requirement blocks the item, and
    /// unlocked also needs the item's tier to be unlocked. playerHasUpgrade marks ownership.
    /// </summary>
    [HideInInspector] public bool unlockedByProgress = false;
    [HideInInspector] public bool unlocked = false;
    [HideInInspector] public bool playerHasUpgrade = false;
    UpgradeInfo info;
    /// <summary>
    /// Icon width captured once from the layout; a value above zero doubles as the flag that
    /// SetInitials has already run.
    /// </summary>
    private float iconDefaultSize;
    /// <summary>
    /// Last shine state, kept so that OnEnable can push it to the animator again after the object
    /// is reactivated.
    /// </summary>
    private bool shineAnim = false;
    #endregion

    #region GENERAL
    void Awake()
    {
        SetInitials();
    }
    private void OnEnable()
    {
        SetInitials();

        if (animFrame != null)
        {
            animFrame.SetBool("shine", shineAnim);
        }
    }
    private void SetInitials()
    {
        // Empty slots never cache anything, so their icon size stays zero.
        if (upgradeItemType == UpgradeItemType.Empty && equipmentItemType == SaveData_Equipment_Key.Empty)
        {
            return;
        }
        if (iconDefaultSize > 0f)
        {
            return;
        }

        // Caching here, before any SetData call resizes the icon through sizeDelta, keeps the
        // original width as the base for every later resize. The Animator is then taken from the
        // frame image, replacing any serialized reference.
        iconDefaultSize = imgIcon.rectTransform.rect.width;
        animFrame = imgFrame.GetComponent<Animator>();
    }
    public void SetData(UpgradeData upgradeData)
    {
        // An empty slot is reset to a plain white frame with no icon, an empty fill and no shine,
        // and nothing is read from the save data.
        if (upgradeItemType == UpgradeItemType.Empty)
        {
            //Set Empty Item
            if (imgFrame != null)
            {
                imgFrame.color = Color.white;
            }
            if (imgIcon != null)
            {
                imgIcon.gameObject.SetActive(false);
            }
            if (sliderFill != null)
            {
                SliderFill_Set(0f);
            }
            shineAnim = false;
            if (animFrame != null)
            {
                animFrame.SetBool("shine", shineAnim);
            }

            return;
        }

        SetInitials();
        txtCount.gameObject.SetActive(false);

        // Badge count; the badge appears only when the count ends above 1.
        int count = 1;

        playerHasUpgrade = SaveSystem.Load_Upgrade().HasUpgrade(upgradeItemType);
        // Health pieces count as owned once at least three are collected, even without the upgrade
        // flag.
        if (upgradeItemType == UpgradeItemType.Health_Piece && SaveSystem.Load_Upgrade().healthPieceCount >= 3)
        {
            playerHasUpgrade = true;
        }
        if (playerHasUpgrade)
        {
            //Active state
            gameObject.SetActive(true);

            SliderFill_Set(100f);

            // Stackable types show how many times they are owned. Each melee pair counts 2 only
            // when both of its levels are owned.
            if (upgradeItemType == UpgradeItemType.Melee_Damage ||
                upgradeItemType == UpgradeItemType.Melee_Damage_2 ||
                upgradeItemType == UpgradeItemType.Melee_Speed ||
                upgradeItemType == UpgradeItemType.Melee_Speed_2 ||
                upgradeItemType == UpgradeItemType.Health_Piece)
            {
                if (upgradeItemType == UpgradeItemType.Melee_Damage || upgradeItemType == UpgradeItemType.Melee_Damage_2)
                {
                    if (SaveSystem.Load_Upgrade().HasUpgrade(UpgradeItemType.Melee_Damage) &&
                        SaveSystem.Load_Upgrade().HasUpgrade(UpgradeItemType.Melee_Damage_2))
                    {
                        count = 2;
                    }
                }
                else if (upgradeItemType == UpgradeItemType.Melee_Speed || upgradeItemType == UpgradeItemType.Melee_Speed_2)
                {
                    if (SaveSystem.Load_Upgrade().HasUpgrade(UpgradeItemType.Melee_Speed) &&
                        SaveSystem.Load_Upgrade().HasUpgrade(UpgradeItemType.Melee_Speed_2))
                    {
                        count = 2;
                    }
                }
                else if (upgradeItemType == UpgradeItemType.Health_Piece)
                {
                    // Health pieces give one for the first three and one more for each full four
                    // after that, using integer division. With 11 pieces, 11-3 = 8, so count = 1 +
                    // 8/4 = 3 and the badge reads x3. With 3 pieces the count is 1 and no badge
                    // appears.
                    count = 0;
                    int tempHealthPieceCount = SaveSystem.Load_Upgrade().healthPieceCount;
                    tempHealthPieceCount -= 3;
                    if (tempHealthPieceCount >= 0)
                    {
                        count++;
                    }

                    count += tempHealthPieceCount / 4;
                }
            }
        }
        else
        {
            //Inactive state
            SliderFill_Set(0f);

            // An unowned stackable item is hidden entirely, while other unowned items stay visible
            // with an empty fill.
            if (upgradeItemType == UpgradeItemType.Melee_Damage ||
                upgradeItemType == UpgradeItemType.Melee_Damage_2 ||
                upgradeItemType == UpgradeItemType.Melee_Speed ||
                upgradeItemType == UpgradeItemType.Melee_Speed_2 ||
                upgradeItemType == UpgradeItemType.Health_Piece)
            {
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);
            }
        }

        if (count > 1)
        {
            txtCount.SetText($"x{count}", true);
            txtCount.gameObject.SetActive(true);
        }

        // Items not listed below have no progress requirement. Listed ones need a specific piece
        // of equipment, or a furthest level index of at least 45 or 62.
        unlockedByProgress = true;

        if (upgradeItemType == UpgradeItemType.Boomerang_ElectricSize)
        {
            unlockedByProgress = SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.Boomerang_Electric);
        }
        else if (upgradeItemType == UpgradeItemType.Boomerang_Cooldown_2 || upgradeItemType == UpgradeItemType.PoisonGas_OnBoomerangHit || upgradeItemType == UpgradeItemType.Boomerang_HitCount)
        {
            unlockedByProgress = SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.Boomerang2);
        }
        else if (upgradeItemType == UpgradeItemType.PoisonGas_OnHammerLaunch)
        {
            unlockedByProgress = SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.Hammer);
        }
        else if (upgradeItemType == UpgradeItemType.AB_StaffDamage)
        {
            unlockedByProgress = SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.Hammer_Combo);
        }
        else if (upgradeItemType == UpgradeItemType.AB_SwordDamage)
        {
            unlockedByProgress = SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.Hammer_Combo2);
        }
        else if (upgradeItemType == UpgradeItemType.AB_HammerDamage)
        {
            unlockedByProgress = SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.Hammer_Combo3);
        }
        else if (upgradeItemType == UpgradeItemType.AP_GravityRange)
        {
            unlockedByProgress = SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.AnomalyPower_Gravity);
        }
        else if (upgradeItemType == UpgradeItemType.AP_WrestlerDamage)
        {
            unlockedByProgress = SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.AnomalyPower_Wrestler);
        }
        else if (upgradeItemType == UpgradeItemType.AP_CoinDamage || upgradeItemType == UpgradeItemType.AP_Cooldown)
        {
            unlockedByProgress = SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.AnomalyPower_Coin);
        }
        else if (upgradeItemType == UpgradeItemType.Ranged_ComboFinisher_MultiplierIncrease)
        {
            unlockedByProgress = SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.Ranged_Combo);
        }
        else if (upgradeItemType == UpgradeItemType.Shotgun_Poison || upgradeItemType == UpgradeItemType.Shotgun_Accuracy)
        {
            unlockedByProgress = SaveSystem.Load_Level().furthestLvlIndex >= 45;
        }
        else if (upgradeItemType == UpgradeItemType.Magnum_Piercing || upgradeItemType == UpgradeItemType.Magnum_Electric)
        {
            unlockedByProgress = SaveSystem.Load_Level().furthestLvlIndex >= 62;
        }

        // unlocked needs both the progress requirement and the saved tier unlock. activeAlpha
        // below tests the same two conditions, so only unlocked items draw at full opacity and the
        // rest at 0.1.
        if (unlockedByProgress == false)
        {
            unlocked = false;
        }
        else
        {
            unlocked = SaveSystem.Load_Upgrade().IsUpgradeUnlocked(tierLvl);
        }

        float activeAlpha = 0f;
        if (SaveSystem.Load_Upgrade().IsUpgradeUnlocked(tierLvl) && unlockedByProgress)
        {
            activeAlpha = 1f;
        }
        else
        {
            activeAlpha = 0.1f;
        }

        // info supplies the base cost, currency and icon for this type, and BuyUpgrade later reads
        // info.value from it.
        info = upgradeData.GetUpgradeInfo(upgradeItemType);

        cost = info.cost;

        // The two emotion items cost 1 while their matching buy counter is zero or below.
        // Emotion_HealthPiece reads the positive counter and Emotion_Coin reads the negative one.
        if (upgradeItemType == UpgradeItemType.Emotion_HealthPiece ||
            upgradeItemType == UpgradeItemType.Emotion_Coin)
        {
            if (upgradeItemType == UpgradeItemType.Emotion_HealthPiece)
            {
                if (SaveSystem.Load_Upgrade().emotionPositiveBuys <= 0)
                {
                    cost = 1;
                }
            }
            else if (upgradeItemType == UpgradeItemType.Emotion_Coin)
            {
                if (SaveSystem.Load_Upgrade().emotionNegativeBuys <= 0)
                {
                    cost = 1;
                }
            }
        }

        currencyType = info.currencyType;

        // Items blocked by progress show the parent menu's question-mark sprite even when info has
        // no icon. Otherwise an item with no icon keeps its icon state unchanged.
        if (info.icon != null || unlockedByProgress == false)
        {
            if (unlockedByProgress == false)
            {
                imgIcon.sprite = parentMenu.iconQuestionMark;
            }
            else
            {
                imgIcon.sprite = info.icon;   
            }
            // The new size comes from the sprite and the width cached in SetInitials, not from the
            // current rect, so repeated calls do not compound the resize.
            Vector2 idealSize = HelperFunctions.GetIdealImageSize(imgIcon.sprite, iconDefaultSize);
            imgIcon.rectTransform.sizeDelta = idealSize;
            imgIcon.gameObject.SetActive(true);
        }

        parentMenu.sceneController.coinController.Coin_Get();
        // The frame shines only for an unowned, unlocked item the player can currently afford.
        if (playerHasUpgrade == false && unlocked && CanAfford())
        {
            shineAnim = true;
        }
        else
        {
            shineAnim = false;
        }

        animFrame.SetBool("shine", shineAnim);

        // Frame colour priority is owned, then buyable, then white. The alpha is then overwritten
        // with activeAlpha, so an owned item whose tier is locked still draws dimmed.
        if (playerHasUpgrade)
        {
            imgFrame.color = clrFrameActive;
        }
        else if (shineAnim)
        {
            imgFrame.color = clrFrameBuyable;
        }
        else
        {
            imgFrame.color = Color.white;
        }

        imgFrame.color = new Color(imgFrame.color.r, imgFrame.color.g, imgFrame.color.b, activeAlpha);
        imgIcon.color = new Color(imgIcon.color.r, imgIcon.color.g, imgIcon.color.b, activeAlpha);
    }
    public void SetData(EquipmentData equipmentData)
    {
        if (equipmentItemType == SaveData_Equipment_Key.Empty)
        {
            //Set Empty Item
            if (imgFrame != null)
            {
                imgFrame.color = Color.white;
            }
            if (imgIcon != null)
            {
                imgIcon.gameObject.SetActive(false);
            }
            if (sliderFill != null)
            {
                SliderFill_Set(0f);
            }
            shineAnim = false;
            if (animFrame != null)
            {
                animFrame.SetBool("shine", shineAnim);
            }

            return;
        }

        SetInitials();
        txtCount.gameObject.SetActive(false);

        // Equipment slots are visible only when owned and always draw at full opacity, with
        // unlocked forced to true and unlockedByProgress forced to false.
        playerHasUpgrade = SaveSystem.Load_Equipment().GetData(equipmentItemType);
        if (playerHasUpgrade)
        {
            //Active state
            SliderFill_Set(100f);
            gameObject.SetActive(true);
        }
        else
        {
            //Inactive state
            gameObject.SetActive(false);
        }

        unlockedByProgress = false;
        unlocked = true;

        float activeAlpha = 1f;

        info = equipmentData.GetInfo(equipmentItemType);

        if (info.icon != null)
        {
            imgIcon.sprite = info.icon;
            Vector2 idealSize = HelperFunctions.GetIdealImageSize(imgIcon.sprite, iconDefaultSize);
            imgIcon.rectTransform.sizeDelta = idealSize;
            imgIcon.gameObject.SetActive(true);
        }

        // Only owned equipment sets the frame colour; otherwise the frame keeps whatever colour it
        // already had.
        if (playerHasUpgrade)
        {
            imgFrame.color = clrFrameActive;
        }

        imgFrame.color = new Color(imgFrame.color.r, imgFrame.color.g, imgFrame.color.b, activeAlpha);
        imgIcon.color = new Color(imgIcon.color.r, imgIcon.color.g, imgIcon.color.b, activeAlpha);
    }
    public void SliderFill_Set(float value)
    {
        if (sliderFill == null)
        {
            return;
        }

        // The fill image's alpha changes only on a transition into or out of maxValue. Going from
        // 0 to 100 with a maxValue of 100 dims it to 0.12, going back from 100 to 0 restores 1,
        // and setting 100 twice leaves it alone.
        float origValue = sliderFill.value;
        sliderFill.value = value;

        if (origValue < sliderFill.maxValue && value == sliderFill.maxValue)
        {
            sliderFill_Img.color = new Color(sliderFill_Img.color.r, sliderFill_Img.color.g, sliderFill_Img.color.b, 0.12f);
        }
        else if (value < sliderFill.maxValue && origValue == sliderFill.maxValue)
        {
            sliderFill_Img.color = new Color(sliderFill_Img.color.r, sliderFill_Img.color.g, sliderFill_Img.color.b, 1f);
        }
    }
    #endregion

    #region UPGRADE
    public void BuyUpgrade()
    {
        // Requires that SetData(UpgradeData) has set cost and currencyType. An item already owned
        // or a price the player cannot afford ends the purchase with nothing changed.
        if (SaveSystem.Load_Upgrade().HasUpgrade(upgradeItemType))
        {
            return;
        }
        if (CanAfford() == false)
        {
            return;
        }

        //Charge Player
        int currency = 0;
        // Only the balance matching currencyType is charged. An unlisted currency would charge
        // nothing, but CanAfford already returns false for it, so this default is not reached from
        // here.
        switch (currencyType)
        {
            case CurrencyType.Coin:
                {
                    currency = parentMenu.sceneController.coinController.Coin_Get();
                    currency -= cost;
                    parentMenu.sceneController.coinController.Coin_Set_WithSave(currency);
                }
                break;
            case CurrencyType.EmotionNegative:
                {
                    currency = parentMenu.sceneController.coinController.EmotionNegative_Get();
                    currency -= cost;
                    parentMenu.sceneController.coinController.EmotionNegative_Set_WithSave(currency);
                }
                break;
            case CurrencyType.EmotionPositive:
                {
                    currency = parentMenu.sceneController.coinController.EmotionPositive_Get();
                    currency -= cost;
                    parentMenu.sceneController.coinController.EmotionPositive_Set_WithSave(currency);
                }
                break;
            default:
                break;
        }

        //Set Player Data
        SaveSystem.BuyUpgrade(upgradeItemType);
        // Emotion_HealthPiece also records a Health_Piece upgrade, and Emotion_Coin adds
        // info.value coins, truncated to int, after any charge made above.
        if (upgradeItemType == UpgradeItemType.Emotion_HealthPiece)
        {
            //Also set player health piece
            SaveSystem.BuyUpgrade(UpgradeItemType.Health_Piece);
        }
        else if (upgradeItemType == UpgradeItemType.Emotion_Coin)
        {
            //Also set player coins
            parentMenu.sceneController.coinController.Coin_Set_WithSave(parentMenu.sceneController.coinController.Coin_Get() + (int)info.value);
        }
        // Saving after every purchase write, including the extra ones above, persists them
        // together. This happens before the menu refresh, the hover update, the rumble and the
        // achievement progress, which reports the new total upgrade count.
        SaveSystem.SaveCache_Upgrade();

        parentMenu.Update_MenuItems();
        parentMenu.Update_UpgradeEffects(upgradeItemType);
        parentMenu.OnHoverItemChanged();
        Singleton<RumbleController>.Instance.Rumble_Pulse(0.25f, 0.5f, 0.1f);

        AchievementManager.Achievement_Progress_Update(AchievementID.UpgradeCount,
            AchievementID.UpgradeCount_Progress,
            AchievementID.UpgradeCount_ProgressGoal,
            SaveSystem.Load_Upgrade().TotalUpgradeCount());

        // A purchase paid in positive emotion toggles the upgrade menu and then shows the
        // health-piece popup at once.
        if (currencyType == CurrencyType.EmotionPositive)
        {
            parentMenu.Toggle();
            parentMenu.uiController.itemPopup.Activate_Instant(UpgradeItemType.Health_Piece);
        }
    }
    public bool CanAfford()
    {
        bool canAfford = false;

        // Compares the balance of the item's currency with cost, using >= so that an exact balance
        // is enough. Any other currency type returns false.
        switch (currencyType)
        {
            case CurrencyType.Coin:
                {
                    canAfford = parentMenu.sceneController.coinController.Coin_Get() >= cost;
                }
                break;
            case CurrencyType.EmotionNegative:
                {
                    canAfford = parentMenu.sceneController.coinController.EmotionNegative_Get() >= cost;
                }
                break;
            case CurrencyType.EmotionPositive:
                {
                    canAfford = parentMenu.sceneController.coinController.EmotionPositive_Get() >= cost;
                }
                break;
            default:
                break;
        }

        return canAfford;
    }
    #endregion
}
