/*
 * Arms the player by caching the RangedWeapon equipment flag after the level starts, then gives
 * weapons through a pooled pickup or TakePickup and presses fire. Checks read rangedWeapon_Main's
 * type and ammo, the HUD and player canvas ammo texts, activeBulletList, fireCount and enemy
 * health.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using static PlayerFrames;

// The player's side of ranged weapons: a gun picked up, shots from the pool, ammo and its HUD text.
public class PlayerRangedTests
{
    /// <summary>
    /// Caches the RangedWeapon equipment as owned after Level has run.
    /// </summary>
    static Player Armed()
    {
        var p = Level();
        SaveSystem.Cache_Equipment(SaveData_Equipment_Key.RangedWeapon, true);
        return p;
    }

    /// <summary>
    /// The txtAmmo text of the main weapon info, read through Make.Get.
    /// </summary>
    static string HudAmmo() => Make.Get<TextMeshProUGUI>(World.Scene.uiController.weaponInfoHolder.weaponInfo_Main, "txtAmmo").text;

    [Fact]
    public void A_picked_up_pistol_fires_a_pooled_bullet_that_hits_an_enemy_and_the_ammo_drops()
    {
        var p = Armed();
        var e = FirstEnemy();
        // Drops a pooled pistol pickup at the player's position, and after 0.1 s the interact
        // press takes it.
        World.Scene.objectPool.GetObj_Pickup(PickupTypes.Pistol, p.transform.position);
        World.Run(0.1f);
        InputSystem.Press("interact");
        Frame();
        Assert.Equal(PickupTypes.Pistol, p.rangedWeapon_Main.weaponType);
        int ammo = p.rangedWeapon_Main.ammo;
        // The picked-up ammo lies between 2 and 5, and the HUD shows the same count.
        Assert.InRange(ammo, 2, 5);
        Assert.Equal(ammo.ToString(), HudAmmo());

        // One shot lowers the ammo by one on both texts and adds a single BoxCollider2D to
        // activeBulletList, whose Bullet is a Pistol bullet.
        InputSystem.Press("fire");
        Frame();
        Assert.Equal(ammo - 1, p.rangedWeapon_Main.ammo);
        Assert.Equal((ammo - 1).ToString(), HudAmmo());
        Assert.Equal((ammo - 1).ToString(), p.pCanvas.ammoTxt.text);
        var bullet = Assert.IsType<BoxCollider2D>(Assert.Single(p.activeBulletList)).GetComponent<Bullet>();
        Assert.Equal(BulletTypes.Pistol, bullet.bulletType);

        World.Run(0.2f);
        Assert.True(bullet.transform.position.x > 2f);
        World.Run(0.5f);
        // The bullet is past x 2 within 0.2 s, and its 10 damage later leaves the enemy at 90.
        Assert.Equal(90, e.health);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void A_thrown_sticky_bomb_sticks_to_the_enemy_and_blows_up()
    {
        var p = Armed();
        var e = FirstEnemy();
        p.TakePickup(PickupTypes.StickyBomb, 1);
        InputSystem.Press("fire");
        World.Run(2f);
        Assert.Equal(70, e.health);   // the blast's 30, not a shot's 10
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void A_gun_tops_up_to_its_clip_clicks_when_empty_and_a_thrown_weapon_is_used_up()
    {
        var p = Armed();
        // Two pickups of 10 stop at the pistol's clip of 12.
        p.TakePickup(PickupTypes.Pistol, 10);
        p.TakePickup(PickupTypes.Pistol, 10);
        Assert.Equal(12, p.rangedWeapon_Main.ammo);

        // A revolver with 1 round: the first press fires it and the second, on empty, does not
        // fire, so fireCount stays 1 and the revolver stays equipped.
        p.TakePickup(PickupTypes.Revolver, 1);
        Assert.Equal(PickupTypes.Revolver, p.rangedWeapon_Main.weaponType);
        InputSystem.Press("fire");
        World.Run(0.5f);
        InputSystem.Press("fire");
        World.Run(0.5f);
        Assert.Equal(PickupTypes.Revolver, p.rangedWeapon_Main.weaponType);
        Assert.Equal(1, p.fireCount);

        // A sticky bomb fires once and is used up: fireCount becomes 2, the weapon becomes Empty
        // and the HUD text is empty.
        p.TakePickup(PickupTypes.StickyBomb, 1);
        InputSystem.Press("fire");
        Frame();
        Assert.Equal(2, p.fireCount);
        Assert.Equal(PickupTypes.Empty, p.rangedWeapon_Main.weaponType);
        Assert.Equal("", HudAmmo());
    }
}
