// Bullet flight and hit, the fire tutorial on the HUD; pooled objects handed out and returned, blood, the screen flash, randomized effects.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class PoolTests
{
    /// <summary>
    /// The first enemy of the current level, read again on each use.
    /// </summary>
    static Enemy FirstEnemy => World.Enemies()[0];

    /// <summary>A bullet from the pool sent along dir, as a shooter does (Player.FireProjectile, Enemy's ranged attack).</summary>
    static Bullet Shoot(float x, Vector2 dir, bool enemyBullet)
    {
        // Takes a pooled pistol bullet at (x, 0), sets its direction and its origin to the spawn
        // point, then makes it a player or enemy bullet.
        var bullet = World.Scene.objectPool.GetObj_Bullet(BulletTypes.Pistol, x, 0).GetComponent<Bullet>();
        bullet.direction = dir;
        bullet.originObjPos = bullet.transform.position;
        if (enemyBullet) bullet.ChangeToEnemyBullet_Start();
        else bullet.ChangeToPlayerBullet_Start();
        return bullet;
    }

    [Fact]
    public void A_bullet_from_the_pool_flies_hits_the_enemy_in_its_way_and_goes_back_to_the_pool()
    {
        World.StartLevel();
        var enemy = FirstEnemy;
        // A player bullet fired right from x 2: after 0.2 s it is past x 4 with the enemy
        // untouched, and after 0.6 s it has hit.
        var bullet = Shoot(2, Vector2.right, false);

        World.Run(0.2f);
        Assert.True(bullet.transform.position.x > 4);
        Assert.Equal(100f, enemy.health);

        World.Run(0.4f);
        Assert.True(enemy.health < 100f);
        // Once spent, the bullet is inactive and back under the pool's Holder parent, and asking
        // for three pistol bullets hands it out again.
        Assert.False(bullet.gameObject.activeSelf);
        Assert.Equal("Holder", bullet.transform.parent.name);
        var pool = World.Scene.objectPool;
        var handedOut = Enumerable.Range(0, 3).Select(_ => pool.GetObj_Bullet(BulletTypes.Pistol, 0, 0)).ToList();
        Assert.Contains(bullet.gameObject, handedOut);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void An_enemy_bullet_passes_enemies_and_hurts_the_player()
    {
        World.StartLevel();
        var enemy = FirstEnemy;
        // An enemy bullet fired left from x 12 passes the enemy without harm, hurts the player and
        // then goes inactive.
        var bullet = Shoot(12, Vector2.left, true);

        World.Run(0.8f);

        Assert.Equal(100f, enemy.health);
        Assert.True(World.Player.health < World.Player.healthMax);
        Assert.False(bullet.gameObject.activeSelf);
    }

    [Fact]
    public void Blood_spilled_by_a_left_facing_enemy_lies_in_the_blood_area_facing_left_and_is_kept_for_the_checkpoint()
    {
        World.StartLevel();
        var enemy = FirstEnemy;
        // a spill point on the enemy's sprite at half size, so its world scale is -0.5 (the enemy faces left)
        var anim = enemy.GetComponentInChildren<EnemyAnimation>();
        // Adds a half-size spill point under the enemy's animation object and appends it to its
        // private listBloodSpills.
        var spillPoint = Make.Obj("BloodSpill", anim.transform).AddComponent<BloodSpill_Custom>();
        spillPoint.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        Make.AddTo(anim, "listBloodSpills", spillPoint);

        // the death clip's animation event
        anim.gameObject.SendMessage("BloodSpills_Create");

        // The spill lies under the BloodSpillHolder's parent with a negative x scale, at the
        // enemy's x.
        var spills = Object.FindObjectOfType<BloodSpillHolder>().bloodSpillParent;
        var spill = spills.GetComponentInChildren<BloodSpill>();
        Assert.True(spill.transform.localScale.x < 0);
        Assert.Equal(enemy.transform.position.x, spill.transform.position.x);

        // Sends the checkpoint trigger its enter message with the player's collider, as a physics
        // contact would. The saved dynamic data then holds one blood entry with direction -1.
        World.Scene.checkpointController.gameObject.GetComponentInChildren<CheckpointTrigger>().SendMessage("OnTriggerEnter2D", World.Player.coll);
        Engine.Run(0.1f);
        Assert.Equal(-1, World.Scene.checkpointController.GetDynamicData().listBlood.Single().direction);
    }

    [Fact]
    public void Each_screen_flash_fades_at_its_own_speed()
    {
        World.StartLevel();
        Engine.Run(0.5f);
        // The UI controller's private flashEffect.
        var flash = Make.Get<FlashEffect>(World.Scene.uiController, "flashEffect").gameObject;

        // Each flash has its own length: a melee hit's is over by 0.3 s, while a heal's is still
        // on at 0.3 s and off 0.6 s later.
        World.Player.Damage(20, DamageType.Melee);
        Assert.True(flash.activeSelf);
        Engine.Run(0.3f);
        Assert.False(flash.activeSelf);

        World.Player.TakeHealth(10, true);
        Engine.Run(0.3f);
        Assert.True(flash.activeSelf);
        Engine.Run(0.6f);
        Assert.False(flash.activeSelf);

        var enemy = FirstEnemy;
        // A killing blow: 1000 damage, then the player's hit call. After one frame the flash
        // shows, and it ends within 0.8 s.
        enemy.TakeDamage(1000);
        enemy.PlayerHit(-1, 1000, Vector2.one, AttackType.Ranged);
        Engine.RunFrame();
        Assert.True(flash.activeSelf);
        Engine.Run(0.8f);
        Assert.False(flash.activeSelf);
    }

    [Fact]
    public void A_randomized_object_set_not_to_repeat_never_picks_the_same_object_twice_in_a_row()
    {
        World.StartLevel();
        // Three variants under a RandomizeObj with dontUseLatestObj set. Over 30 picks, exactly
        // one is active each time and it is never the previous one.
        var randomizer = Make.Obj("Randomizer").AddComponent<RandomizeObj>();
        var objs = Enumerable.Range(0, 3).Select(i => Make.Obj("Variant" + i, randomizer.transform)).ToList();
        Make.Set(randomizer, "listRandomizedObjs", objs);
        Make.Set(randomizer, "dontUseLatestObj", true);

        GameObject last = null;
        for (int i = 0; i < 30; i++)
        {
            randomizer.RandomlyActiveOneObj();
            var shown = objs.Single(o => o.activeSelf);
            Assert.NotSame(last, shown);
            last = shown;
        }
    }
    [Fact]
    public void The_fire_tutorial_is_done_by_a_shot_after_it_shows_not_by_an_earlier_one()
    {
        World.Start();
        // Caches the ranged weapon before the level loads, then fires one pistol shot while no
        // tutorial prompt exists, which gives fireCount 1.
        SaveSystem.Cache_Equipment(SaveData_Equipment_Key.RangedWeapon, true);
        World.Load(Scenes.Splash);
        World.Load(Scenes.NewGameLevel);
        Engine.RunFrame();
        World.Player.TakePickup(PickupTypes.Pistol, 5);
        InputSystem.Press("fire");
        World.Run(0.5f);
        Assert.Equal(1, World.Player.fireCount);

        // the prompt shows later in the level
        UITutorialText tutorial = null;
        // Builds a Fire tutorial text under the UI controller. It is showing 1.5 s later, so the
        // earlier shot did not complete it.
        Engine.Build(() =>
        {
            tutorial = Make.Tmp(World.Scene.uiController.transform, "Tutorial_Fire").gameObject.AddComponent<UITutorialText>();
            tutorial.type = TutorialType.Fire;
        });
        Engine.Run(1.5f);
        Assert.True(tutorial.gameObject.activeSelf);

        // A shot now hides the prompt and saves the fire tutorial as done.
        InputSystem.Press("fire");
        World.Run(1.2f);
        Assert.False(tutorial.gameObject.activeSelf);
        Assert.True(SaveSystem.Load_Tutorial().rangedWeapon_Fire);
    }
}
