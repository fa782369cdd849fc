/*
 * Fills and refreshes an upgrade menu with two tabs: menu group 0 holds player upgrades and group
 * 1 holds skills and equipment. Update_MenuItems builds nested per-column item lists once from the
 * menu groups. On every call it pushes fresh upgrade or equipment data into each item and rebuilds
 * an override for group 1 that keeps only the columns with items the player has.
 * OnHoverItemChanged picks the hovered item from those lists by the group's selected indices and
 * sets the large preview, description, cost, currency and confirm state. Update_UpgradeEffects
 * pushes upgrade data into the player's systems, and ResetUpgrades chains save deletion, menu
 * refresh, effect refresh and currency reset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIUpgradeMenu : UIMenu, IMenu
{
    [Header("Child")]
    [SerializeField] UIUpgradeColumnParent upgradeColumnParent;

    [SerializeField] UIUpgradeItem upgradeItemBig;
    [SerializeField] UITextItem txtDesc;

    [SerializeField] GameObject buyParent;
    [SerializeField] GameObject costParent;
    [SerializeField] UITextItem txtCost;
    [SerializeField] Slider sliderBuy;
    [SerializeField] Image imgCurrency;
    [SerializeField] UITextItem txtBuyFromMerchant;

    /// <summary>
    /// Player-tab items per column of menu group 0, in the same column and row order as its
    /// listMenuItems_Multiple, so the group's selected indices address this list directly.
    /// </summary>
    List<List<UIUpgradeItem>> listUpgradeItems = new List<List<UIUpgradeItem>>();
    List<List<UIUpgradeItem>> listUpgradeItems_Skills = new List<List<UIUpgradeItem>>();
    /// <summary>
    /// Skill-tab items per kept column, parallel to the group 1 override. OnHoverItemChanged
    /// indexes this list for tab 1, so it and the override must be rebuilt together.
    /// </summary>
    List<List<UIUpgradeItem>> listUpgradeItems_Skills_Available = new List<List<UIUpgradeItem>>();

    #region Images
    [Header("Image")]
    public Sprite iconQuestionMark;
    public Sprite spriteCoin;
    public Sprite spriteEmotionPositive;
    public Sprite spriteEmotionNegative;
    #endregion

    #region Scriptable Obj Data
    [Header("Scriptable Obj Data")]
    public UpgradeData upgradeData;
    public EquipmentData equipmentData;
    #endregion

    /// <summary>
    /// True when the menu was opened for buying. It decides whether the buy slider shows and
    /// whether confirm can be allowed for an affordable item.
    /// </summary>
    [HideInInspector] public bool buyStateActive;

    public override void OnActive()
    {
        base.OnActive();
        // Item data is refreshed before the open event fires, so listeners see current items.
        Update_MenuItems();
        event_Open?.Invoke();
    }

    public void Update_MenuItems()
    {
        #region  Player
        //Update list when button is pressed
        if (listUpgradeItems.Count <= 0)
        {
            // On the first call only, each UI item of group 0 is read as a UIUpgradeItem in column
            // and row order and cached. Later calls reuse the cache and only reload data. Every
            // item in the group must carry a UIUpgradeItem component.
            for (int a = 0; a < list_menuGroup[0].listMenuItems_Multiple.Count; a++)
            {
                List<UIUpgradeItem> list = new List<UIUpgradeItem>();
                for (int b = 0; b < list_menuGroup[0].listMenuItems_Multiple[a].listMenuItems.Count; b++)
                {
                    UIUpgradeItem item = list_menuGroup[0].listMenuItems_Multiple[a].listMenuItems[b].GetComponent<UIUpgradeItem>();
                    list.Add(item);
                    item.SetData(upgradeData);
                }
                listUpgradeItems.Add(list);
            }
        }
        else
        {
            foreach (var list in listUpgradeItems)
            {
                foreach (var item in list)
                {
                    item.SetData(upgradeData);
                }
            }
        }
        upgradeColumnParent.SetDatas();
        #endregion

        #region Skills

        //Update list when button is pressed
        if (listUpgradeItems_Skills.Count <= 0)
        {
            for (int a = 0; a < list_menuGroup[1].listMenuItems_Multiple.Count; a++)
            {
                List<UIUpgradeItem> list = new List<UIUpgradeItem>();
                for (int b = 0; b < list_menuGroup[1].listMenuItems_Multiple[a].listMenuItems.Count; b++)
                {
                    UIUpgradeItem item = list_menuGroup[1].listMenuItems_Multiple[a].listMenuItems[b].GetComponent<UIUpgradeItem>();
                    list.Add(item);
                    #region Assign item type
                    // Equipment items get the equipment data set and every other type gets the
                    // upgrade data set; the refresh path below repeats the same split.
                    if (item.upgradeItemType == UpgradeItemType.Equipment)
                    {
                        item.SetData(equipmentData);
                    }
                    else
                    {
                        item.SetData(upgradeData);
                    }
                    #endregion
                }
                listUpgradeItems_Skills.Add(list);
            }
        }
        else
        {
            foreach (var list in listUpgradeItems_Skills)
            {
                foreach (var item in list)
                {
                    #region Assign item type
                    if (item.upgradeItemType == UpgradeItemType.Equipment)
                    {
                        item.SetData(equipmentData);
                    }
                    else
                    {
                        item.SetData(upgradeData);
                    }
                    #endregion
                }
            }
        }

        //Update items to have no override
        list_menuGroup[1].listMenuItems_Multiple_Override = new List<UIMenuGroup.UIMenuItems>();
        //reset
        listUpgradeItems_Skills_Available.Clear();
        //for each tier loop
        for (int t = 0; t < list_menuGroup[1].listMenuItems_Multiple.Count; t++)
        {
            // For each tier, this collects the items whose playerHasUpgrade is true, and a tier
            // with none is dropped, so the override can have fewer columns than there are tiers.
            // For example, tiers with 2, 0 and 1 owned items give an override of two columns
            // holding 2 and 1 items.
            UIMenuGroup.UIMenuItems m = new UIMenuGroup.UIMenuItems();
            List<UIMenuItem> availableItems = new List<UIMenuItem>();
            List<UIUpgradeItem> availableUpgradeItems = new List<UIUpgradeItem>();
            //for each item in list for current tear loop
            for (int i = 0; i < list_menuGroup[1].listMenuItems_Multiple[t].listMenuItems.Count; i++)
            {
                UIUpgradeItem uiUpgradeItem = list_menuGroup[1].listMenuItems_Multiple[t].listMenuItems[i].GetComponent<UIUpgradeItem>();
                //add a available item if player meets upgrade requirement
                if (uiUpgradeItem.playerHasUpgrade)
                {
                    availableItems.Add(uiUpgradeItem.GetComponent<UIMenuItem>());
                    availableUpgradeItems.Add(uiUpgradeItem);
                }
            }
            //if player has at least 1 upgrade
            if (availableItems.Count > 0)
            {
                m.listMenuItems = availableItems;
                list_menuGroup[1].listMenuItems_Multiple_Override.Add(m);
                // Added in the same step as the override column, which keeps this list
                // index-aligned with it.
                listUpgradeItems_Skills_Available.Add(availableUpgradeItems);
            }
        }
        //if player has no upgrades, add the first item
        if (list_menuGroup[1].listMenuItems_Multiple_Override.Count <= 0)
        {
            // When no tier has an owned item, the first item of tier 0 becomes the only entry, so
            // the tab still has one selectable item. This requires group 1 to hold at least one
            // item.
            UIMenuGroup.UIMenuItems m = new UIMenuGroup.UIMenuItems();
            List<UIMenuItem> availableItems = new List<UIMenuItem>();
            availableItems.Add(list_menuGroup[1].listMenuItems_Multiple[0].listMenuItems[0].GetComponent<UIMenuItem>());
            m.listMenuItems = availableItems;
            list_menuGroup[1].listMenuItems_Multiple_Override.Add(m);
            
            List<UIUpgradeItem> availableUpgradeItems = new List<UIUpgradeItem>();
            UIUpgradeItem item = list_menuGroup[1].listMenuItems_Multiple[0].listMenuItems[0].GetComponent<UIUpgradeItem>();
            availableUpgradeItems.Add(item);
            listUpgradeItems_Skills_Available.Add(availableUpgradeItems);
        }
        #endregion
    }

    #region Effects on Update

    /// <summary>
    /// Pass in a upgrade item type, and this method will retrieve the stats from scriptable object data and update the player's stats
    /// </summary>
    /// <param name="upgradeItemType"></param>
    public void Update_UpgradeEffects(UpgradeItemType upgradeItemType = UpgradeItemType.Empty)
    {
        #region Look for master item type, and update accordingly

        #region Update All
        // Empty, the default, refreshes everything at once: health, melee, shield, boomerang,
        // dodge attack and the ammo UI. ResetUpgrades relies on this default.
        if (upgradeItemType == UpgradeItemType.Empty)
        {
            uiController.sceneScript.pScript.UpgradeHealth_Update_Instant();
            uiController.sceneScript.pScript.UpgradeMelee_Update();
            uiController.sceneScript.pScript.shieldScript.UpdateWithUpgradeData();
            uiController.sceneScript.pScript.boomerangController.UpdateWithUpgradeData();
            uiController.sceneScript.pScript.dodgeAttackController.UpdateWithUpgradeData();
            uiController.UpdateAmmoUI();
        }
        #endregion
        else
        {
            #region Health
            // Specific types are routed by their enum name: Health by exact match and the rest by
            // substring, checked in this order, so the first matching word wins. For example,
            // Melee_Speed_2 refreshes melee only. A type whose name matches no branch triggers no
            // refresh.
            if (upgradeItemType == UpgradeItemType.Health)
            {
                uiController.sceneScript.pScript.UpgradeHealth_Update_Instant();
            }
            #endregion

            #region Melee
            else if (upgradeItemType.ToString().Contains("Melee"))
            {
                uiController.sceneScript.pScript.UpgradeMelee_Update();
            }
            #endregion

            #region Shield
            else if (upgradeItemType.ToString().Contains("Shield"))
            {
                uiController.sceneScript.pScript.shieldScript.UpdateWithUpgradeData();
            }
            #endregion

            #region Boomerang
            else if (upgradeItemType.ToString().Contains("Boomerang"))
            {
                uiController.sceneScript.pScript.boomerangController.UpdateWithUpgradeData();
            }
            #endregion

            #region Ranged Weapon Clip Size
            else if (upgradeItemType.ToString().Contains("RangedWeapon_ClipSize"))
            {
                uiController.UpdateAmmoUI();
            }
            #endregion
        }
        #endregion
    }

    #endregion

    #region On Hover Changed
    public void OnHoverItemChanged()
    {
        #region Get hovered item
        // Tab 0 reads the full player list. Any other tab reads the filtered list that parallels
        // the override columns built in Update_MenuItems.
        UIUpgradeItem currentHoveredItem;
        //Update based on tab index
        //Tab index 0 is player
        //Tab index 1 is Equipmnet/Skills
        if (menuTabs.TabIndex == 0)
        {
            currentHoveredItem = listUpgradeItems[list_menuGroup[menuTabs.TabIndex].selectedMenuItemIndex][list_menuGroup[menuTabs.TabIndex].selectedItemIndex];
        }
        else
        {
            currentHoveredItem = listUpgradeItems_Skills_Available[list_menuGroup[menuTabs.TabIndex].selectedMenuItemIndex][list_menuGroup[menuTabs.TabIndex].selectedItemIndex];
        }
        #endregion

        //Slider only shows when you can buy something
        sliderBuy.gameObject.SetActive(buyStateActive);
        //confirm always inactive
        menuGroup.confirmAllowed = false;
        // Both flags start false and are raised only by later checks. The merchant text shows only
        // outside buy state while both flags are true.
        bool active_BuyParent = false;
        bool active_BuyFromMerchant_Txt = false;

        #region For Special Cases

        #region Unlocked by false
        // Types with no entry in the scene's upgrade dictionary take this branch. Non-equipment
        // ones blank the preview, cost and description, hide the buy area and exit early.
        // Equipment ones continue with the buy area off.
        if (sceneController.upgradeData.dicUpgrades.Contains(currentHoveredItem.upgradeItemType) == false)
        {
            txtCost.SetText("");
            #region Not an Equipment
            if (currentHoveredItem.equipmentItemType == SaveData_Equipment_Key.Empty)
            {
                upgradeItemBig.upgradeItemType = UpgradeItemType.Empty;
                upgradeItemBig.SetData(upgradeData);
                txtDesc.SetText("");

                //Allow confirm unless it is a melee item type used in boomerang, shield and dodge hammer
                if ((currentHoveredItem.upgradeItemType != UpgradeItemType.Melee_Damage &&
                    currentHoveredItem.upgradeItemType != UpgradeItemType.Melee_Damage_2 &&
                    currentHoveredItem.upgradeItemType != UpgradeItemType.Melee_Speed &&
                    currentHoveredItem.upgradeItemType != UpgradeItemType.Melee_Speed_2) ||
                    currentHoveredItem.upgradeItemType == UpgradeItemType.Health_Piece)
                {
                    // Reached for any type except the four melee types, which keep confirm off.
                    menuGroup.confirmAllowed = true;
                }

                buyParent.SetActive(active_BuyParent);
                txtBuyFromMerchant.gameObject.SetActive(!buyStateActive & active_BuyParent & active_BuyFromMerchant_Txt);
                return;
            }
            #endregion
            else
            {
                active_BuyParent = false;
            }
        }
        else
        {
            // Only types present in the dictionary start with the buy area visible, and later
            // checks can still hide it.
            active_BuyParent = true;
        }
        #endregion

        #region Cases when txt desc must be empty
        //Melee item types that are used in boomerang, shield and dodge hammer
        if (currentHoveredItem.upgradeItemType == UpgradeItemType.Melee_Damage ||
            currentHoveredItem.upgradeItemType == UpgradeItemType.Melee_Damage_2 ||
            currentHoveredItem.upgradeItemType == UpgradeItemType.Melee_Speed ||
            currentHoveredItem.upgradeItemType == UpgradeItemType.Melee_Speed_2 ||
            currentHoveredItem.upgradeItemType == UpgradeItemType.Health_Piece)
        {
            // The four melee types and Health_Piece never show the buy area.
            active_BuyParent = false;
        }
        #endregion

        #region Assign upgrade item big type and data
        // Copies the hovered item's identity and unlock flags into the large preview. A type other
        // than Equipment loads upgrade data, and an equipment key that is not Empty loads
        // equipment data; an item matching both conditions loads both, with the equipment data
        // loaded last.
        upgradeItemBig.upgradeItemType = currentHoveredItem.upgradeItemType;
        upgradeItemBig.equipmentItemType = currentHoveredItem.equipmentItemType;
        upgradeItemBig.tierLvl = currentHoveredItem.tierLvl;
        upgradeItemBig.unlockedByProgress = currentHoveredItem.unlockedByProgress;
        upgradeItemBig.unlocked = currentHoveredItem.unlocked;
        if (upgradeItemBig.upgradeItemType != UpgradeItemType.Equipment)
        {
            upgradeItemBig.SetData(upgradeData);
        }
        if (upgradeItemBig.equipmentItemType != SaveData_Equipment_Key.Empty)
        {
            upgradeItemBig.SetData(equipmentData);
        }
        #endregion

        #endregion

        #region For Text Desc

        //Melee - Items used within boomerang; player cant see them
        if (!currentHoveredItem.playerHasUpgrade &&
            (currentHoveredItem.upgradeItemType == UpgradeItemType.Melee_Damage ||
            currentHoveredItem.upgradeItemType == UpgradeItemType.Melee_Damage_2 ||
            currentHoveredItem.upgradeItemType == UpgradeItemType.Melee_Speed ||
            currentHoveredItem.upgradeItemType == UpgradeItemType.Melee_Speed_2 ||
            currentHoveredItem.upgradeItemType == UpgradeItemType.Health_Piece))
        {
            // These hidden types show no description until the player owns them.
            txtDesc.SetText("");
        }
        else if (upgradeItemBig.upgradeItemType == UpgradeItemType.Equipment && upgradeItemBig.equipmentItemType != SaveData_Equipment_Key.Empty)
        {
            // Equipment descriptions come from the scene's equipment dictionary by equipment key
            // and go through SetTextWithInput. Other items show their upgrade description only
            // once unlockedByProgress is set.
            txtDesc.SetTextWithInput(sceneController.equipmentData.dicEquipments[currentHoveredItem.equipmentItemType].desc);
        }
        else
        {
            if (upgradeItemBig.unlockedByProgress)
            {
                txtDesc.SetText(sceneController.upgradeData.dicUpgrades[currentHoveredItem.upgradeItemType].desc);
            }
            else
            {
                txtDesc.SetText("");
            }
        }
        #endregion

        #region Texts

        #region For emotion items
        //Emotion items show how many times they were bought
        if (currentHoveredItem.upgradeItemType == UpgradeItemType.Emotion_HealthPiece ||
            currentHoveredItem.upgradeItemType == UpgradeItemType.Emotion_Coin)
        {
            // Emotion items show a purchase count from the save, passed as the total parameter:
            // positive buys for Emotion_HealthPiece and negative buys for Emotion_Coin.
            SaveData_Upgrade saveData_Upgrade = SaveSystem.Load_Upgrade();
            int total = 0;

            if (currentHoveredItem.upgradeItemType == UpgradeItemType.Emotion_HealthPiece) total = saveData_Upgrade.emotionPositiveBuys;
            else total = saveData_Upgrade.emotionNegativeBuys;

            txtDesc.SetParam("total", total);
        }
        #endregion

        #region For equipment menu
        //For equipment menu it has a button
        if (menuTabs.TabIndex > 0)
        {
            // Any tab after the first stops here. Cost, currency and confirm stay as set above,
            // and because the merchant flag is still false, the merchant text stays hidden.
            buyParent.SetActive(active_BuyParent);
            txtBuyFromMerchant.gameObject.SetActive(!buyStateActive & active_BuyParent & active_BuyFromMerchant_Txt);
            return;
        }
        #endregion

        // The currency sprite follows the item's currency type; a type matching none of the three
        // keeps the previous sprite.
        int cost = currentHoveredItem.cost;
        //Assign Cost
        txtCost.SetText(cost.ToString());
        //Assign Currency
        if (currentHoveredItem.currencyType == CurrencyType.Coin) imgCurrency.sprite = spriteCoin;
        else if (currentHoveredItem.currencyType == CurrencyType.EmotionNegative) imgCurrency.sprite = spriteEmotionNegative;
        else if (currentHoveredItem.currencyType == CurrencyType.EmotionPositive) imgCurrency.sprite = spriteEmotionPositive;

        //if item is free
        if (cost <= 0)
        {
            // Free items, with a cost of 0 or below, hide the buy area even when the type is
            // buyable.
            active_BuyParent = false;
        }
        buyParent.SetActive(active_BuyParent);

        //For Player Upgrade Item
        // If slider is full, and if can afford, let player confirm it
        // If player has item, deny player from further buying
        // In Cost Part, if not unlocked, display cost
        if (SaveSystem.Load_Upgrade().HasUpgrade(currentHoveredItem.upgradeItemType) == false && currentHoveredItem.unlocked)
        {
            //If player can afford
            if (currentHoveredItem.CanAfford())
            {
                // This is the only branch that raises the merchant flag. The merchant text
                // therefore shows only for an affordable, unlocked and unowned item, outside buy
                // state, with the buy area on. In this branch confirm follows buyStateActive and
                // the slider shows at full visibility.
                active_BuyFromMerchant_Txt = true;
                menuGroup.confirmAllowed = buyStateActive;
                txtCost.txtPro.color = Color.white;
                menuGroup.SliderConfirm_Visibility_Full();
            }
            else
            {
                // When the item is unaffordable, the cost turns red, confirm is off and the
                // confirm slider drops to half visibility.
                menuGroup.confirmAllowed = false;
                txtCost.txtPro.color = Color.red;
                menuGroup.SliderConfirm_Visibility_Half();
            }
            costParent.SetActive(true);
        }
        else
        {
            // The item is either owned or still locked, so confirm is off. An owned, unlocked item
            // hides its cost, while a locked item shows its cost, colored by affordability.
            menuGroup.confirmAllowed = false;
            menuGroup.SliderConfirm_Visibility_Half();
            //If unlocked, cost will deactivate
            if (currentHoveredItem.unlocked)
            {
                costParent.SetActive(false);
            }
            //If locked, show cost
            else
            {
                //If player can afford
                if (currentHoveredItem.CanAfford())
                {
                    txtCost.txtPro.color = Color.white;
                }
                else
                {
                    txtCost.txtPro.color = Color.red;
                }
                costParent.SetActive(true);
            }
        }
        
        txtBuyFromMerchant.gameObject.SetActive(!buyStateActive & active_BuyParent & active_BuyFromMerchant_Txt);

        #endregion
    }
    #endregion

    public void ConfirmSliderValue_Update(Slider slider)
    {
        #region Update the fill abr
        // Reads the player-tab list with the menu group's selected indices. An owned item leaves
        // both fills unchanged; otherwise the slider value is mirrored onto the hovered item and
        // the large preview.
        UIUpgradeItem currentHoveredItem = listUpgradeItems[menuGroup.selectedMenuItemIndex][menuGroup.selectedItemIndex];

        if(currentHoveredItem.playerHasUpgrade)
        {
            return;
        }

        currentHoveredItem.SliderFill_Set(slider.value);
        upgradeItemBig.SliderFill_Set(slider.value);
        #endregion
    }

    private void RemoveItem(UpgradeItemType upgradeItemType)
    {
    }

    private void RemoveItem(int index)
    {
    }

    public void ResetUpgrades()
    {
        // The save is deleted before the refreshes run. Then the menu items are refreshed, every
        // player system is refreshed through the Empty default, and all three currencies are set
        // to 0.
        SaveSystem.Delete_All();
        Update_MenuItems();
        Update_UpgradeEffects();
        sceneController.coinController.Coin_Set_WithSave(0, false);
        sceneController.coinController.EmotionNegative_Set_WithSave(0, false);
        sceneController.coinController.EmotionPositive_Set_WithSave(0, false);
    }

    public void EquipAllEquipments()
    {
        // Grants each listed equipment directly through the player and its controllers, including
        // three anomaly powers by key; the menu lists are not touched here.
        sceneController.pScript.GivePlayerShield();
        sceneController.pScript.GivePlayer_RangedCombo();
        sceneController.pScript.GivePlayer_DodgeCombo();
        sceneController.pScript.GivePlayer_DodgeCombo_Tip();
        sceneController.pScript.GivePlayerHammer();
        sceneController.pScript.GivePlayerHammer_Combo();
        sceneController.pScript.GivePlayerHammer_Combo2();
        sceneController.pScript.GivePlayerHammer_Combo3();
        sceneController.pScript.boomerangController.GivePlayerBoomerang2();
        sceneController.pScript.boomerangController.GivePlayerBoomerang_Electricity();
        sceneController.pScript.shieldAttackController.GivePlayer_AnomalyPower(SaveData_Equipment_Key.AnomalyPower_Gravity);
        sceneController.pScript.shieldAttackController.GivePlayer_AnomalyPower(SaveData_Equipment_Key.AnomalyPower_Wrestler);
        sceneController.pScript.shieldAttackController.GivePlayer_AnomalyPower(SaveData_Equipment_Key.AnomalyPower_Coin);
    }
}
