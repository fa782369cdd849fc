/*
 * Exercises SaveData_Upgrade directly, without a scene: buying, tier unlocks from counted
 * upgrades, copying, and the New Game+ snapshot. Each test builds its own save, so no test shares
 * state with another.
 */
using Xunit;

// The upgrade save's rules that the shop and New Game+ rest on.
public class SaveDataTests
{
    [Fact]
    public void Stackable_buys_count_up_and_others_set_their_flag()
    {
        var save = new SaveData_Upgrade();
        save.BuyUpgrade(UpgradeItemType.Health_Piece);
        save.BuyUpgrade(UpgradeItemType.Health_Piece);
        save.BuyUpgrade(UpgradeItemType.Emotion_Coin);
        save.BuyUpgrade(UpgradeItemType.Pistol_Poison);

        // Health_Piece stacks into healthPieceCount and never sets its own flag. Emotion_Coin
        // counts into emotionNegativeBuys.
        Assert.Equal(2, save.healthPieceCount);
        Assert.Equal(1, save.emotionNegativeBuys);
        Assert.False(save.HasUpgrade(UpgradeItemType.Health_Piece));
        Assert.True(save.HasUpgrade(UpgradeItemType.Pistol_Poison));
    }

    [Fact]
    public void Tiers_unlock_by_counted_upgrades_only()
    {
        var save = new SaveData_Upgrade();
        save.BuyUpgrade(UpgradeItemType.Melee_Damage);
        save.BuyUpgrade(UpgradeItemType.Health);
        // Melee_Damage and Health add nothing to the total, so tier 2 stays locked.
        Assert.Equal(0, save.TotalUpgradeCount());
        Assert.False(save.IsUpgradeUnlocked(2));

        save.BuyUpgrade(UpgradeItemType.Pistol_Poison);
        save.BuyUpgrade(UpgradeItemType.AP_Cooldown);
        Assert.Equal(2, save.TotalUpgradeCount());
        // Two counted upgrades unlock tier 3 but not tier 4. Tier 1 needs none.
        Assert.True(save.IsUpgradeUnlocked(3));
        Assert.False(save.IsUpgradeUnlocked(4));
        Assert.True(save.IsUpgradeUnlocked(1));
    }

    [Fact]
    public void New_game_plus_snapshot_survives_a_new_game_and_later_spending()
    {
        var save = new SaveData_Upgrade { coins = 120 };
        save.BuyUpgrade(UpgradeItemType.Shotgun_Poison);
        save.OpenChest(ChestLevelType.Lvl_Metro);
        // Buying and opening a chest alone leave the New Game+ snapshot empty.
        Assert.True(save.IsNewGamePlusDataEmpty());

        // a copy, as the new-game menu takes before its wipe, buys and opens on its own tables
        var copy = new SaveData_Upgrade(save);
        copy.BuyUpgrade(UpgradeItemType.Pistol_Poison);
        copy.OpenChest(ChestLevelType.Lvl_Metro3);
        Assert.True(copy.HasUpgrade(UpgradeItemType.Shotgun_Poison));
        // The copy's buy and chest stay in the copy. The original has neither Pistol_Poison nor a
        // second chest.
        Assert.False(save.HasUpgrade(UpgradeItemType.Pistol_Poison));
        Assert.Equal(1, save.TotalChestCount());

        // The snapshot is taken before the wipe. The wipe then clears coins and flags but keeps
        // the snapshot.
        save.TransferDataToNewGamePlus();
        save.ClearDataForNewGame();
        Assert.Equal(0, save.coins);
        Assert.False(save.HasUpgrade(UpgradeItemType.Shotgun_Poison));
        Assert.False(save.IsNewGamePlusDataEmpty());

        save.TransferDataFromNewGamePlus();
        save.BuyUpgrade(UpgradeItemType.Magnum_Piercing);
        // Restoring brings back 120 coins, the flag and the chest. A later buy changes only the
        // live table: ngp_dicUpgrades still holds false for Magnum_Piercing.
        Assert.Equal(120, save.coins);
        Assert.True(save.HasUpgrade(UpgradeItemType.Shotgun_Poison));
        Assert.Equal(1, save.TotalChestCount());
        Assert.False(save.ngp_dicUpgrades[UpgradeItemType.Magnum_Piercing]);
    }
}
