/*
 * Each test starts a fresh level through PlayerFrames' Level helper and changes the player with
 * direct calls such as Damage, TakeHealth, HitMelee or an upgrade purchase. It then advances time
 * with Frame or World.Run and reads the player's fields and the HUD objects in the scene. The
 * warning checks read the scene's HealthWarningEffect images, which are found even while inactive.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PlayerFrames;

// Damage, the health warning, healing, hits, death and the restart from the checkpoint;
// Bought upgrades and given equipment applied to the player.
public class PlayerHealthTests
{
    /// <summary>
    /// Finds the HealthWarningEffect, including an inactive one (the true argument), and reads its
    /// Image field named by part, such as effectImg or imgLines, through Make.Get.
    /// </summary>
    static Image Warning(string part) => Make.Get<Image>(Object.FindObjectOfType<HealthWarningEffect>(true), part);

    [Fact]
    public void Damage_lowers_health_under_the_warning_limit_and_healing_raises_it_and_ends_the_warning()
    {
        var p = Level();
        // From a full 100, 50 damage leaves 50, which is not under the warning limit, so the
        // effect image stays off.
        p.Damage(50, DamageType.Default);
        Assert.Equal(50, p.health);
        Assert.False(Warning("effectImg").gameObject.activeSelf);

        // A further 30 leaves 20 of 100, which is 20 percent, and the Frame lets the warning
        // switch its image on before the check.
        p.Damage(30, DamageType.Default);
        Frame();
        Assert.Equal(20, p.HealthPercent);
        Assert.True(Warning("effectImg").gameObject.activeSelf);

        // Healing 200 is capped at the maximum of 100, and the 0.1 s run lets the warning end.
        p.TakeHealth(200, true);
        World.Run(0.1f);
        Assert.Equal(100, p.health);
        Assert.False(Warning("effectImg").gameObject.activeSelf);
    }

    // HealthWarningEffect.cs (the clean-up gave the lines the effect's colour)
    [Fact]
    public void The_ended_warning_leaves_the_lines_their_own_colour()
    {
        var p = Level();
        // 80 damage leaves 20, and the half second lets the warning run before 50 healing lifts
        // health to 70 and ends it.
        p.Damage(80, DamageType.Default);
        World.Run(0.5f);
        p.TakeHealth(50, false);
        World.Run(0.1f);
        // After the warning ends, both images are fully transparent but keep their own hues: white
        // for the lines and red for the effect.
        Assert.Equal(new Color(1, 1, 1, 0), Warning("imgLines").color);
        Assert.Equal(new Color(1, 0, 0, 0), Warning("effectImg").color);
    }

    [Fact]
    public void A_hit_turns_the_player_to_the_attacker_knocks_it_away_and_landing_ends_it()
    {
        var p = Level();
        var e = FirstEnemy();
        // Turning left first means that facing right after the hit shows the turn toward the
        // enemy, and the negative x speed shows the knock away from it.
        p.cController.CheckForInstantFlip(-1);
        p.HitMelee(e.gameObject, 10, true, true);
        Assert.True(p.beingHit);
        Assert.True(p.rBody.velocity.x < 0);
        Assert.True(p.cController.IsFacingRight());

        // in the air, then down on the floor again
        p.transform.position = new Vector3(p.transform.position.x, 2, 0);
        World.Run(0.1f);
        Assert.True(p.beingHit);
        // Held at y 2, the hit lasts through 0.1 s in the air. Dropping back to y 0 and one Frame
        // lands him, which clears beingHit and the horizontal speed.
        p.transform.position = new Vector3(p.transform.position.x, 0, 0);
        Frame();
        Assert.False(p.beingHit);
        Assert.Equal(0, p.rBody.velocity.x);
    }

    [Fact]
    public void Ten_thousand_damage_kills_drops_the_keycards_and_restarts_at_the_reached_checkpoint()
    {
        var p = Level();
        // Standing at x 22 for 0.2 s reaches the checkpoint there, and the restart later puts the
        // new player back at that spot.
        p.transform.position = new Vector3(22, 0, 0);
        World.Run(0.2f);
        p.keycardPocket.TakeKeycard(KeycardType.Red);

        // This is far more than any health, yet health stops at 0. The red keycard leaves the
        // pocket and appears again in the scene as a Keycard Pickup, and the restart text shows.
        p.Damage(10000, DamageType.Default);
        Assert.Equal(0, p.health);
        Assert.False(p.keycardPocket.KeycardsMatched(KeycardType.Red));
        Assert.Contains(Object.FindObjectsOfType<Pickup>(), k => k.pickupType == PickupTypes.Keycard && k.keycardType == KeycardType.Red);
        Assert.True(World.Scene.uiController.txtRestart.gameObject.activeSelf);

        // Three seconds lets the restart run: a new Player object stands at about x 22, within one
        // decimal, with full health.
        World.Run(3f);
        var again = World.Player;
        Assert.NotSame(p, again);
        Assert.Equal(100, again.health);
        Assert.Equal(22, again.transform.position.x, 1);
    }

    [Fact]
    public void Bought_health_and_melee_upgrades_and_given_equipment_reach_the_player()
    {
        var p = Level();
        var menu = World.Scene.uiController.menuParent.upgradeMenu;
        // Gives enough coins to buy every Health and Melee_Damage item in the upgrade menu,
        // inactive ones included.
        World.Scene.coinController.Coin_Set_WithSave(10000);
        foreach (var item in menu.GetComponentsInChildren<UIUpgradeItem>(true))
            if (item.upgradeItemType == UpgradeItemType.Health || item.upgradeItemType == UpgradeItemType.Melee_Damage)
                item.BuyUpgrade();
        // After the purchases, maximum and current health are both 125, and the melee damage and
        // stun multipliers are both 1.25.
        Assert.Equal(125, p.healthMax);
        Assert.Equal(125, p.health);
        Assert.Equal(1.25f, p.meleeScript.damageMultiplier);
        Assert.Equal(1.25f, p.GetUpgrade_StunMultiplier());

        p.GivePlayerHammer();
        p.GivePlayerHammer_Combo2();
        // After the move to the next level, the hammer, its second combo and the 125 health carry
        // over. The first combo was never given and stays off.
        World.Scene.Scene_NextLevel();
        World.Run(2f);
        Assert.Equal(Scenes.NewGameLevel + 1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        Assert.True(World.Player.hasHammer);
        Assert.True(World.Player.hasHammerCombo2);
        Assert.False(World.Player.hasHammerCombo);
        Assert.Equal(125, World.Player.health);
    }
}
