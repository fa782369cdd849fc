// The upgrade shop (opened at the merchant through UpgradeMenuShortcut; bought with enough coins, refused without; saved and applied to the player) and the item popup.
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// The shop is reached through the scene's UI controller, so it exists only once a level has
    /// loaded.
    /// </summary>
    static UIUpgradeMenu Shop => World.Scene.uiController.menuParent.upgradeMenu;

    /// <summary>A level started with these coins saved, and the player walked to the merchant and talking to him.</summary>
    static void OpenAtTheMerchant(int coins, System.Action saves = null)
    {
        World.Start();
        // Coins are saved before any scene loads so the level starts with them; the saves callback
        // runs at the same point to prepare other upgrade data.
        SaveSystem.SaveCoinValue(coins);
        saves?.Invoke();
        World.Load(Scenes.Splash);
        World.Load(Scenes.NewGameLevel);
        World.Run(0.2f);
        // Holds move left and steps frame by frame at 60 per second until the player's x is at
        // most -5.5. It then lets go, settles and presses interact.
        InputSystem.Hold("move", -1f);
        while (World.Player.transform.position.x > -5.5f) World.Run(1f / 60f);
        InputSystem.Release("move");
        World.Run(0.3f);
        InputSystem.Press("interact");
        World.Run(0.3f);
    }

    static void HoldConfirm()
    {
        // Buying is a hold: confirm is held for 1.2 seconds of frames, then released and given 0.2
        // seconds more.
        InputSystem.Hold("menu.confirm", 1f);
        World.Run(1.2f);
        InputSystem.Release("menu.confirm");
        World.Run(0.2f);
    }

    [Fact]
    public void An_upgrade_is_bought_with_enough_coins_saved_and_applied_to_the_player()
    {
        OpenAtTheMerchant(500);
        Assert.True(Shop.menuOpened);
        // The open shop stops game time, yet World.Run still advances frames through
        // Program.Frame, so held input keeps working.
        Assert.Equal(0f, Time.timeScale);
        float health = World.Player.healthMax;

        HoldConfirm();               // Health, 300 coins

        // 500 less the 300 for Health leaves 200, both in the live coin count and in the saved
        // coins.
        Assert.Equal(200, World.Scene.coinController.Coin_Get());
        Assert.True(World.Player.healthMax > health);
        MenuLog.NewRun();
        Assert.True(SaveSystem.Load_Upgrade().HasUpgrade(UpgradeItemType.Health));
        Assert.Equal(200, SaveSystem.GetCoin());
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void Without_enough_coins_nothing_is_bought()
    {
        // 250 is below the 300 that Health costs, so the hold buys nothing and the shop stays
        // open.
        OpenAtTheMerchant(250);
        float health = World.Player.healthMax;

        HoldConfirm();

        Assert.Equal(250, World.Scene.coinController.Coin_Get());
        Assert.Equal(health, World.Player.healthMax);
        Assert.False(SaveSystem.Load_Upgrade().HasUpgrade(UpgradeItemType.Health));
        Assert.True(Shop.menuOpened);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void A_health_piece_bought_with_positive_emotion_closes_the_shop_and_shows_the_item_popup_until_confirm()
    {
        OpenAtTheMerchant(0, () =>
        {
            // Four counted purchases and three positive emotion are saved before the level loads;
            // that count is what lets tier 4 be selected below.
            foreach (var u in new[] { UpgradeItemType.Pistol_Poison, UpgradeItemType.Coin_DropMultiplier, UpgradeItemType.AmmoDropChance, UpgradeItemType.Shield_Parry_Damage })
                SaveSystem.BuyUpgrade(u);
            SaveSystem.SaveEmotion_PositiveValue(3);
        });
        var popup = World.Scene.uiController.itemPopup;
        var holder = Make.Get<GameObject>(popup, "uiHolder");
        InputSystem.Press("menu.right"); World.Run(0.2f);
        InputSystem.Press("menu.right"); World.Run(0.2f);
        InputSystem.Press("menu.right"); World.Run(0.2f);    // tier 4
        // Three presses down move to the row the test buys from, the health piece.
        for (int i = 0; i < 3; i++) { InputSystem.Press("menu.down"); World.Run(0.2f); }

        HoldConfirm();               // the first one costs 1

        // Positive emotion drops from 3 to 2 and the piece count becomes 1; the purchase closes
        // the shop and opens the popup.
        Assert.Equal(2, World.Scene.coinController.EmotionPositive_Get());
        Assert.Equal(1, SaveSystem.Load_Upgrade().healthPieceCount);
        Assert.False(Shop.menuOpened);
        Assert.True(holder.activeSelf);
        var packs = Make.Get<System.Collections.Generic.List<UnityEngine.UI.Image>>(popup, "listImgHealthPacks");
        // With one piece bought, the first pack image shows HealthFull and the next two show
        // HealthEmpty.
        Assert.Equal(new[] { "HealthFull", "HealthEmpty", "HealthEmpty" }, packs.GetRange(0, 3).ConvertAll(i => i.sprite.name));

        // The popup is given 1.2 seconds before confirm is pressed, and a single press then hides
        // its holder.
        World.Run(1.2f);
        InputSystem.Press("menu.confirm");
        World.Run(0.2f);
        Assert.False(holder.activeSelf);
        Assert.Empty(Engine.exceptions);
    }
}
