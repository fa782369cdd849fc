/*
 * Gives the player the shield and its extras, either by direct calls such as GivePlayerShield and
 * GivePlayer_AnomalyPower or by caching equipment in SaveSystem. The tests then hold or release
 * the shield action and press melee, fire, hammer or roll. EnemyShot spawns enemy pistol bullets
 * aimed at the player to cause blocks and parries. Results are read from parry counts, health, the
 * anomaly bars, Time.timeScale and the enemy's state. Tests that cache equipment before a level
 * restart the world and load Splash, then the level.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;
using static PlayerFrames;

// The shield: block and parry, the shield bash, the anomaly powers' bars, the coin and gravity powers.
public class PlayerShieldTests
{
    /// <summary>An enemy's pistol bullet fired at the player from dx away.</summary>
    static Bullet EnemyShot(Player p, float dx = 2f)
    {
        // Spawns a pooled pistol bullet dx to the side of the player at the player's height, aimed
        // back at the player: a positive dx flies left, a negative one right.
        var b = World.Scene.objectPool.GetObj_Bullet(BulletTypes.Pistol, p.transform.position.x + dx, p.transform.position.y).GetComponent<Bullet>();
        b.direction = dx > 0 ? Vector2.left : Vector2.right;
        b.ChangeToEnemyBullet_Start(true);
        return b;
    }

    /// <summary>
    /// The first slider of the anomaly weapon info for that power.
    /// </summary>
    static Slider Bar(SaveData_Equipment_Key power) => World.Scene.uiController.weaponInfoHolder_Anomaly.list_WeaponInfos[power].listSliders[0];

    [Fact]
    public void The_open_shield_parries_a_bullet_back_at_the_enemy_and_counts_it()
    {
        var p = Level();
        var e = FirstEnemy();
        // Without the shield owned, the hold opens nothing. After GivePlayerShield, the same hold
        // opens it.
        InputSystem.Hold("shield", 1f);
        Frame();
        Assert.False(p.shieldScript.shieldOpen);

        InputSystem.Release("shield");
        p.GivePlayerShield();
        InputSystem.Hold("shield", 1f);
        Frame();
        Assert.True(p.shieldScript.shieldOpen);

        var b = EnemyShot(p);
        // The parry turns the bullet back to the right, counts one parry and costs no health. A
        // second later the returned shot has taken 10 from the enemy.
        World.Run(0.3f);
        Assert.Equal(1, p.totalParryCount);
        Assert.Equal(100, p.health);
        Assert.True(b.direction.x > 0);
        World.Run(1f);
        Assert.Equal(90, e.health);

        // a shot from behind meets the player, not the shield
        EnemyShot(p, -2f);
        // The shot from dx -2 hits the player: the count stays 1 and health drops to 90.
        World.Run(0.3f);
        Assert.Equal(1, p.totalParryCount);
        Assert.Equal(90, p.health);

        InputSystem.Release("shield");
        Frame();
        Assert.False(p.shieldScript.shieldOpen);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void A_punch_right_after_the_shield_goes_up_is_a_shield_bash_when_owned()
    {
        var p = Level();
        var e = FirstEnemy();
        // Stands 1.2 units left of the enemy, within punch reach.
        p.transform.position = e.transform.position - new Vector3(1.2f, 0, 0);
        p.GivePlayerShield();
        SaveSystem.Cache_Equipment(SaveData_Equipment_Key.ShieldAttack, true);

        InputSystem.Hold("shield", 1f);
        Frame();
        InputSystem.Release("shield");
        // A melee press right after the shield opens and is released becomes melee_shield and
        // closes the shield.
        InputSystem.Press("melee");
        Assert.Equal("melee_shield", p.meleeAttackType);
        Assert.False(p.shieldScript.shieldOpen);
        World.Run(0.4f);   // the bash clip's events
        // The bash deals 10 and does not count into the melee chain.
        Assert.Equal(90, e.health);
        Assert.Equal(0, p.meleeComboCount);
    }

    [Fact]
    public void Damage_and_parries_fill_the_power_bars_and_a_full_coin_bar_fires_the_coin_power_with_the_shield_held()
    {
        // Restarts the world and caches Shield and the coin power before loading Splash and then
        // the level, so the new player starts with the coin power only.
        World.Start();
        SaveSystem.Cache_Equipment(SaveData_Equipment_Key.Shield, true);
        SaveSystem.Cache_Equipment(SaveData_Equipment_Key.AnomalyPower_Coin, true);
        World.Load(Scenes.Splash);
        World.Load(Scenes.NewGameLevel);
        World.Run(0.1f);
        var p = World.Player;
        var sac = p.shieldAttackController;
        Assert.True(sac.HasPower(SaveData_Equipment_Key.AnomalyPower_Coin));
        Assert.False(sac.HasPower(SaveData_Equipment_Key.AnomalyPower_Gravity));

        // 5 damage puts the coin bar at 20, and a parry then raises it to 30.
        p.Damage(5, DamageType.Default);
        Assert.Equal(20, Bar(SaveData_Equipment_Key.AnomalyPower_Coin).value);
        InputSystem.Hold("shield", 1f);
        Frame();
        EnemyShot(p);
        World.Run(0.3f);
        Assert.Equal(30, Bar(SaveData_Equipment_Key.AnomalyPower_Coin).value);

        // a bar not yet full: fire is a plain shot, and the player has no gun
        InputSystem.Press("fire");
        Frame();
        Assert.Empty(p.activeBulletList);

        // A full bar makes the next fire, with the shield held, shoot one AnomalyCoin bullet and
        // empty the bar to 0.
        sac.BarFill_Full(SaveData_Equipment_Key.AnomalyPower_Coin);
        InputSystem.Press("fire");
        Frame();
        var coin = Assert.IsType<BoxCollider2D>(Assert.Single(p.activeBulletList)).GetComponent<Bullet>();
        Assert.Equal(BulletTypes.AnomalyCoin, coin.bulletType);
        Assert.Equal(0, Bar(SaveData_Equipment_Key.AnomalyPower_Coin).value);
        InputSystem.Release("shield");
    }

    [Fact]
    public void The_gravity_power_staggers_and_lifts_the_enemy_it_hits()
    {
        var p = Level();
        var e = FirstEnemy();
        p.transform.position = e.transform.position - new Vector3(1.2f, 0, 0);
        p.GivePlayerShield();
        // The gravity power is given directly, and with the shield held the hammer press uses it.
        p.shieldAttackController.GivePlayer_AnomalyPower(SaveData_Equipment_Key.AnomalyPower_Gravity);
        InputSystem.Hold("shield", 1f);
        Frame();
        InputSystem.Press("hammer");
        World.Run(0.3f);   // the power's clip: its hitbox comes out
        InputSystem.Release("shield");
        // Within 0.3 s its hitbox reaches the enemy, which is stunned and flies upward.
        Assert.True(e.stunActive);
        Assert.True(e.onNaturalFly && e.rBody.velocity.y > 0);
    }

    [Fact]
    public void With_the_dodge_attack_four_parries_charge_it_and_the_next_dodge_leaves_a_venom_cloud_that_poisons()
    {
        var p = Level();
        var e = FirstEnemy();
        e.attackController.canAttack = false;   // its swings would cut the dodge
        p.GivePlayerShield();
        SaveSystem.Cache_Equipment(SaveData_Equipment_Key.DodgeAttack, true);
        p.transform.position = e.transform.position - new Vector3(4, 0, 0);
        for (int i = 0; i < 3; i++)   // each in the parry window of a new opening
        {
            InputSystem.Hold("shield", 1f);
            Frame();
            EnemyShot(p);
            World.Run(0.3f);
            InputSystem.Release("shield");
            World.Run(0.6f);
        }
        // After three parries, a dodge leaves no venom cloud yet.
        InputSystem.Press("roll");
        World.Run(0.5f);
        Assert.Empty(Object.FindObjectsOfType<VenomDodgeAttack>());

        // A fourth parry charges the attack. Moved 0.5 from the enemy, the next roll leaves one
        // VenomDodgeAttack that poisons it, and the cloud is gone 1.5 s later.
        InputSystem.Hold("shield", 1f);
        Frame();
        EnemyShot(p);
        World.Run(0.3f);
        InputSystem.Release("shield");
        p.transform.position = e.transform.position - new Vector3(0.5f, 0, 0);
        World.Run(0.6f);
        InputSystem.Press("roll");
        World.Run(0.2f);
        Assert.Single(Object.FindObjectsOfType<VenomDodgeAttack>());
        Assert.True(e.Poison_Get());
        World.Run(1.5f);
        Assert.Empty(Object.FindObjectsOfType<VenomDodgeAttack>());
    }

    // Shield.cs (disabled while open) and ShieldAttackController.cs (power given before Start)
    [Fact]
    public void A_shield_disabled_while_open_or_slowing_time_opens_again_at_full_speed_and_a_power_given_on_the_first_frame_is_kept()
    {
        var p = Level();
        p.GivePlayerShield();
        InputSystem.Hold("shield", 1f);
        Frame();
        // The player is deactivated and reactivated while the shield is held open, then the shield
        // is released. After 1 s, a new hold opens it again.
        p.gameObject.SetActive(false);
        p.gameObject.SetActive(true);
        InputSystem.Release("shield");
        World.Run(1f);
        InputSystem.Hold("shield", 1f);
        Frame();
        Assert.True(p.shieldScript.shieldOpen);
        InputSystem.Release("shield");

        // a block's slow motion cut short by the disable gives the time back
        p.shieldScript.blockSlowTimeValue = 0.2f;
        p.shieldScript.blockSlowTimeLength = 1f;
        // With the value set to 0.2, the block effect sets Time.timeScale to 0.2 straight away.
        // The disable and enable right after puts it back to 1.
        p.shieldScript.SlowTimeEffect(Shield.ShieldContactType.Block);
        Assert.Equal(0.2f, Time.timeScale);
        p.gameObject.SetActive(false);
        p.gameObject.SetActive(true);
        Assert.Equal(1f, Time.timeScale);

        // A fresh load in which the gravity power is given right after the level loads, before any
        // frame runs. After 0.1 s there are no exceptions and the power reads ready.
        World.Start();
        World.Load(Scenes.Splash);
        World.Load(Scenes.NewGameLevel);
        World.Player.shieldAttackController.GivePlayer_AnomalyPower(SaveData_Equipment_Key.AnomalyPower_Gravity);
        World.Run(0.1f);
        Assert.Empty(Engine.exceptions);
        Assert.True(World.Player.shieldAttackController.IsPowerReady(SaveData_Equipment_Key.AnomalyPower_Gravity));
    }
}
