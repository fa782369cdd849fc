// Enemy behaviour (sight, alarm, melee, fire, parry, stun, poison, death with loot, respawn), merge and spawning; slips mended on these paths.
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

/// <summary>Placing the player and the enemies.</summary>
public static class Frames
{
    /// <summary>The level's first enemy (x 10) with the player put in its reach, facing it.</summary>
    public static Enemy FirstEnemy(float gap = 0.9f)
    {
        // Takes the first enemy the level lists and puts the player gap units to its left at
        // ground height. The default 0.9 puts the player inside its melee reach; other tests pass
        // 3 or 5 to start farther off.
        var e = World.Enemies()[0];
        World.Player.transform.position = new Vector3(e.transform.position.x - gap, 0, 0);
        return e;
    }
    /// <summary>
    /// Moves only x and y, keeping the object's own z.
    /// </summary>
    public static void Put(Component c, float x, float y = 0) => c.transform.position = new Vector3(x, y, c.transform.position.z);
}

public class EnemyTests
{
    /// <summary>
    /// With the player 0.9 to its left, within 1.5 s the enemy sees the player, the scene alarm is
    /// up and one swing takes 10 of the player's 100 health.
    /// </summary>
    [Fact]
    public void An_enemy_spots_the_player_raises_the_alarm_and_its_melee_hurts_the_player()
    {
        World.StartLevel();
        var e = Frames.FirstEnemy();
        World.Run(1.5f);
        Assert.True(e.eyeScript.seingPlayer && World.Scene.enemyController.alarm);
        // the swing's clip brought the hitbox out
        Assert.Equal(90, World.Player.health);
    }

    [Fact]
    public void A_killed_enemy_drops_coins_and_ammo_and_leaves_the_level()
    {
        World.StartLevel();
        var sc = World.Scene;
        var e = Frames.FirstEnemy(3);
        // A 100 drop chance makes the pistol ammo drop certain.
        Make.Set(e, "dropAmmoChance", 100f);
        Make.Set(e, "dropAmmoType", PickupTypes.Pistol);
        World.Run(0.5f);   // past the scene start, when deaths do not count

        // 150 damage kills it, and TakeDamage returns true for the kill.
        Assert.True(e.TakeDamage(150));
        World.Run(0.1f);
        // The level count drops to 1 and the destroyed enemy compares equal to null under Unity's
        // rules. The kill pays 10 coins, and the pistol pickup is one instantiated at runtime, as
        // its parent's "(Clone)" name shows.
        Assert.Equal(1, sc.enemyCount);
        Assert.True(e == null);
        Assert.Equal(10, sc.coinController.Coin_Get());
        Assert.Contains(Object.FindObjectsOfType<Pickup>(), p => p.pickupType == PickupTypes.Pistol && p.parentObj.name.Contains("(Clone)"));
    }

    /// <summary>
    /// The first hit meets a shield already held 0.4 s, past the parry window, and is blocked:
    /// shield_hit, no parry, no damage. The second time the shield comes up as a swing starts, and
    /// that hit is parried.
    /// </summary>
    [Fact]
    public void Its_melee_on_the_shield_is_blocked_after_the_parry_window_and_parried_inside_it()
    {
        World.StartLevel();
        var p = World.Player;
        p.GivePlayerShield();
        InputSystem.Hold("shield", 1f);
        World.Run(0.4f);   // up, and past its parry window
        var e = Frames.FirstEnemy();
        World.Run(1f);
        Assert.True(e.anim.GetBool("shield_hit"));
        Assert.Equal(0, p.totalParryCount);
        Assert.Equal(100, p.health);

        // up again as the next swing starts
        InputSystem.Release("shield");
        // Waits at most 300 frames, five seconds, for the next swing to start.
        for (int i = 0; i < 300 && !e.attackController.attackActive; i++) World.Run(1f / 60f);
        InputSystem.Hold("shield", 1f);
        World.Run(0.3f);
        Assert.Equal(1, p.totalParryCount);
        Assert.Equal(100, p.health);
    }

    /// <summary>
    /// After parries one and two the enemy is not yet stunned, as the check at the top of each loop
    /// shows; only after the third is it stunned.
    /// </summary>
    [Fact]
    public void A_few_parries_in_a_row_stun_it()
    {
        World.StartLevel();
        var p = World.Player;
        p.GivePlayerShield();
        var e = Frames.FirstEnemy();
        e.attackController.canAttack = false;   // only the swings started below
        for (int i = 0; i < 3; i++)
        {
            Assert.False(e.stunActive);
            Frames.Put(e, p.transform.position.x + 0.9f);   // back in reach after the last parry's push
            e.rBody.velocity = Vector2.zero;
            World.Run(1f);   // its recovery from the last swing
            // Each swing is started directly. After 0.1 s the shield goes up for 0.4 s, then comes
            // down for 0.2 s.
            e.attackController.Melee_CinematicAttack("melee");
            World.Run(0.1f);
            InputSystem.Hold("shield", 1f);   // the swing's hit comes inside the parry window
            World.Run(0.4f);
            InputSystem.Release("shield");
            World.Run(0.2f);
        }
        Assert.Equal(3, p.totalParryCount);
        Assert.True(e.stunActive);
    }

    /// <summary>
    /// Starting 5 units away, the enemy sees the player, and during the second second of the run it
    /// moves more than half a unit left, toward the player.
    /// </summary>
    [Fact]
    public void An_enemy_walks_to_a_player_it_sees_out_of_its_reach()
    {
        World.StartLevel();
        var e = Frames.FirstEnemy(5);
        World.Run(1f);
        float x = e.transform.position.x;
        World.Run(1f);
        Assert.True(e.eyeScript.seingPlayer);
        Assert.True(e.transform.position.x < x - 0.5f);
    }

    [Fact]
    public void A_ranged_enemy_fires_an_enemy_bullet_that_hits_the_player()
    {
        World.StartLevel();
        Enemy e = null;
        Engine.Build(() =>
        {
            // A fresh enemy at x 5 has its first attack detail rewritten into a ranged "fire"
            // attack with reach 8 to 9. It is given a gun with a muzzle and pistol bullets.
            e = Scenes.Enemy(new Vector3(5, 0, 0));
            var d = e.attackController.listAttackDetail[0];
            d.attackID = "fire";
            d.attackType = AttackType.Ranged;
            d.attackRange = new Vector2(8, 9);
            var gun = Make.Obj("Gun", e.transform);
            e.listRangedWeapon.Add(new Enemy.EnemyRangedWeapon(gun, Make.Obj("Muzzle", gun.transform), true) { bulletType = BulletTypes.Pistol });
        });
        World.Run(2f);
        Assert.True(e.anim.GetBool("fire"));
        // FireActive is called directly once the fire flag is up, and the bullet then has half a
        // second to reach the player.
        e.animScript.FireActive();
        World.Run(0.5f);
        Assert.True(World.Player.health < 100);
    }

    /// <summary>
    /// The 10-point hit with stun 100 takes health from 100 to 90 and stuns the enemy; 8.5 s later
    /// the stun is over. Poison then takes health to 84 after 2.5 s and to 81 after 3 more, by
    /// which time it has worn off.
    /// </summary>
    [Fact]
    public void Stun_and_poison_wear_off_and_poison_hurts_meanwhile()
    {
        World.StartLevel();
        var e = Frames.FirstEnemy(3);
        World.Run(0.5f);
        e.TakeDamage(10, true, 100);
        Assert.True(e.stunActive && e.anim.GetBool("stun"));
        World.Run(8.5f);
        Assert.False(e.stunActive);

        e.Poison_Apply();
        World.Run(2.5f);
        Assert.True(e.Poison_Get());
        Assert.Equal(84, e.health);
        World.Run(3f);
        Assert.False(e.Poison_Get());
        Assert.Equal(81, e.health);
    }

    [Fact]
    public void A_respawning_enemy_comes_back_with_full_health()
    {
        World.StartLevel();
        var e = Frames.FirstEnemy(3);
        // With respawning on and a 1 s delay, death only deactivates the object. 1.5 s later it is
        // back, alive at 100 health, and the level count rises from 1 back to 2.
        e.SetSpawnAgainAfterDeath(true);
        Make.Set(e, "spawnAgainAfterDeathDelay", 1);
        World.Run(0.5f);
        e.TakeDamage(150);
        World.Run(0.1f);
        Assert.False(e.gameObject.activeSelf);
        Assert.Equal(1, World.Scene.enemyCount);
        World.Run(1.5f);
        Assert.True(e.gameObject.activeSelf && e.Get_Alive());
        Assert.Equal(100, e.health);
        Assert.Equal(2, World.Scene.enemyCount);
    }

    [Fact]
    public void Two_mergeable_enemies_in_range_become_one_stronger_enemy()
    {
        World.StartLevel();
        World.Player.transform.position = new Vector3(6, 0, 0);
        var (e1, e2) = Scenes.MergePair();
        // With the player at x 6, the pair merges within 4 s into one level-2 enemy between x 10
        // and 11, and both old enemies are destroyed. e2 at half health pulls the average share
        // below full.
        e2.health = 50;
        World.Run(4f);
        Assert.True(e1 == null && e2 == null);
        var merged = Object.FindObjectsOfType<Enemy>().Single(e => e.level == 2);
        Assert.Equal(150, merged.health);   // the average share, 75 %, of 200
        Assert.InRange(merged.transform.position.x, 10f, 11f);
    }

    [Fact]
    public void A_merge_waits_for_a_partner_in_the_air_and_completes_without_effect_or_partner_shield()
    {
        World.StartLevel();
        World.Player.transform.position = new Vector3(6, 0, 0);
        var (e1, e2) = Scenes.MergePair();
        // Removing the EnemyMerge entry from the pool's effect dictionary means the merge must
        // complete with no effect to show.
        Make.Get<EffectType_ObjectPoolItem_Dictionary>(World.Scene.objectPool, "dicPool_effects").Remove(EffectType.EnemyMerge);
        // The partner gets a full 100-point shield; the merged enemy is expected to carry only 50.
        Make.Set(e2.eShield, "hasShield", true);
        Make.Set(e2.eShield, "shieldHealth", 100f);
        Make.Set(e2.eShield, "shieldHealthMax", 100f);
        // With no gravity and rising at 0.5 units per second, e1 stays in the air, and for 1.5 s
        // neither enemy starts merging.
        e1.rBody.gravityScale = 0;
        e1.rBody.velocity = new Vector2(0, 0.5f);
        World.Run(1.5f);
        Assert.False(e1 == null || e2 == null || e1.inMerge || e2.inMerge);

        // Once gravity is back, the merge completes within 3 s.
        e1.rBody.gravityScale = 1;
        World.Run(3f);
        Assert.True(e1 == null && e2 == null);
        var merged = Object.FindObjectsOfType<Enemy>().Single(e => e.level == 2);
        Assert.Equal(50, merged.eShield.GetShieldHealth());
    }

    /// <summary>
    /// byPlayer (x -20) and byDead (x -25) start inactive. The player moving into the box built at
    /// 3 wakes byPlayer and removes that trigger, while byDead waits. Killing the watched first
    /// enemy wakes byDead after the 0.5 s delay and fires TriggerFunctions once.
    /// </summary>
    [Fact]
    public void Spawn_triggers_wake_their_enemies_on_the_players_entry_and_on_the_watched_enemys_death()
    {
        World.StartLevel();
        var watched = World.Enemies()[0];
        Enemy byPlayer = null, byDead = null;
        EnemySpawnTriggerByDead onDead = null;
        Engine.Build(() =>
        {
            byPlayer = Scenes.Enemy(new Vector3(-20, 0.2f, 0));
            byDead = Scenes.Enemy(new Vector3(-25, 0.2f, 0));
            byPlayer.gameObject.SetActive(false);
            byDead.gameObject.SetActive(false);
            Scenes.TriggerBox<EnemySpawnTriggerByPlayer>(3).enemyList.Add(byPlayer.gameObject);
            onDead = Make.Obj("SpawnByDead").AddComponent<EnemySpawnTriggerByDead>();
            onDead.enemyCheckList.Add(watched.gameObject);
            onDead.enemySpawnList.Add(byDead.gameObject);
            onDead.spawnDelay = 0.5f;
        });
        int fired = 0;
        onDead.TriggerFunctions.AddListener(() => fired++);

        World.Player.transform.position = new Vector3(3, 0, 0);
        World.Run(0.5f);
        Assert.True(byPlayer.gameObject.activeSelf);
        // FindObjectOfType finds only active objects, so this checks that no active player trigger
        // remains.
        Assert.Null(Object.FindObjectOfType<EnemySpawnTriggerByPlayer>());
        Assert.False(byDead.gameObject.activeSelf);

        watched.TakeDamage(150);
        World.Run(1f);
        Assert.True(byDead.gameObject.activeSelf);
        Assert.Equal(1, fired);
    }

    /// <summary>
    /// The spawner at x -20 must create three enemies within 3 units of it, all always searching
    /// for the player. The zone at -30 creates its predetermined enemy and replaces it once killed.
    /// The zone at -40 has no predetermined enemy and creates nothing.
    /// </summary>
    [Fact]
    public void A_spawner_and_a_spawn_zone_create_enemies_and_a_zone_with_nothing_to_spawn_makes_none()
    {
        World.StartLevel();
        var prefab = Scenes.EnemyPrefab(1);
        EnemySpawner spawner = null;
        EnemySpawnZone zone = null, empty = null;
        Engine.Build(() =>
        {
            spawner = Scenes.TriggerBox<EnemySpawner>(-20, 4);
            Make.Set(spawner, "enemyCount", 3);
            Make.Set(spawner, "triggerAlertMode", true);
            zone = Scenes.TriggerBox<EnemySpawnZone>(-30, 4);
            Make.Set(zone, "predetermined_Enemy", prefab);
            empty = Scenes.TriggerBox<EnemySpawnZone>(-40, 4);
        });
        World.Run(0.5f);

        spawner.SpawnEnemies();
        var spawned = World.Enemies().Where(e => e.transform.position.x > -23 && e.transform.position.x < -17).ToArray();
        Assert.Equal(3, spawned.Length);
        Assert.All(spawned, e => Assert.True(e.eyeScript.alwaysSearchPlayer));

        // CreateEnemy_Loop with null creates the first enemy at once, since the next line expects
        // exactly one there.
        zone.CreateEnemy_Loop(null);
        var first = World.Enemies().Single(e => e.transform.position.x > -33 && e.transform.position.x < -27);
        World.Run(0.5f);
        first.TakeDamage(150);
        World.Run(0.1f);
        Assert.True(first == null);
        // After the kill, exactly one enemy is again near the zone: the loop's replacement.
        Assert.Single(World.Enemies(), e => e.transform.position.x > -33 && e.transform.position.x < -27);

        int count = World.Enemies().Length;
        empty.CreateEnemy_Loop(null);
        // A zone with nothing to spawn returns null from CreateEnemy and leaves the enemy count as
        // it was.
        Assert.Null(empty.CreateEnemy(null));
        Assert.Equal(count, World.Enemies().Length);
    }

    /// <summary>
    /// With the player moved into the box at x -30, within 0.1 s every enemy in the level is within
    /// 2 units of x -30 and always searching, and the trigger is gone.
    /// </summary>
    [Fact]
    public void The_level_end_trigger_brings_the_portals_enemies_from_off_screen_to_it()
    {
        World.StartLevel();
        Engine.Build(() => Scenes.TriggerBox<EnemySpawnTriggerByLevelEnd>(-30, 4));
        World.Run(0.5f);
        World.Player.transform.position = new Vector3(-30, 0, 0);
        World.Run(0.1f);
        Assert.All(World.Enemies(), e => Assert.True(e.transform.position.x > -32f && e.transform.position.x < -28f && e.eyeScript.alwaysSearchPlayer));
        Assert.Null(Object.FindObjectOfType<EnemySpawnTriggerByLevelEnd>());
    }

    // ---- slips mended on these paths ----

    [Fact]
    public void A_death_in_a_level_without_portal_still_removes_the_enemy()
    {
        // StartLevel takes a setup action. This one destroys the object tagged PortalToNextScene,
        // so the scene's portalScript is null.
        World.StartLevel(() => Object.DestroyImmediate(GameObject.FindGameObjectWithTag("PortalToNextScene")));
        Assert.True(World.Scene.portalScript == null);
        var e = World.Enemies()[0];
        World.Run(0.5f);
        e.TakeDamage(150);
        World.Run(0.1f);
        // The enemy is still removed and counted off, leaving 1.
        Assert.True(e == null);
        Assert.Equal(1, World.Scene.enemyCount);
    }

    [Fact]
    public void A_dodge_ignores_the_players_bullets_in_flight_and_leaves_the_players_list_alone()
    {
        World.StartLevel();
        var p = World.Player;
        var e = Frames.FirstEnemy(5);
        e.DodgingEnemy_Set(true);
        e.dodgeDistanceMaxCool = 3;
        // The ranged weapon is marked equipped in the save cache and given 5 pistol rounds, so one
        // press puts a single bullet in flight within one frame.
        SaveSystem.Cache_Equipment(SaveData_Equipment_Key.RangedWeapon, true);
        p.TakePickup(PickupTypes.Pistol, 5);
        World.Run(0.5f);
        InputSystem.Press("fire");
        World.Run(1f / 60f);
        var bullet = Assert.Single(p.activeBulletList.Cast<BoxCollider2D>());

        e.Slide_Back();   // the dodge clip's event
        // During the slide the enemy's collider ignores that bullet. 0.1 s later the slide is
        // over, the collision is restored, and the bullet is still in the player's own list.
        Assert.True(e.dodgeMove && Physics2D.GetIgnoreCollision(e.col, bullet));
        World.Run(0.1f);
        Assert.False(e.dodgeMove || Physics2D.GetIgnoreCollision(e.col, bullet));
        Assert.Contains(bullet, p.activeBulletList.Cast<BoxCollider2D>());
    }

    [Fact]
    public void Ducking_gives_the_trigger_its_own_duck_box()
    {
        World.StartLevel();
        var e = World.Enemies()[0];
        var stand = e.triggerObjCol.size;
        // Duck puts the trigger collider at its own duck size and the body collider at the other;
        // getting up restores the trigger's standing size.
        Make.Set(e, "coll_duckSize", new Vector2(0.6f, 0.8f));
        Make.Set(e, "collTrigger_duckSize", new Vector2(1f, 0.9f));
        e.animScript.Duck();
        Assert.Equal(new Vector2(1f, 0.9f), e.triggerObjCol.size);
        Assert.Equal(new Vector2(0.6f, 0.8f), e.col.size);
        e.animScript.GetUpFromDuck();
        Assert.Equal(stand, e.triggerObjCol.size);
    }

    [Fact]
    public void Merge_partners_under_a_holder_are_listed_by_their_enemy_and_dropped_on_exit()
    {
        World.StartLevel();
        World.Scene.enemyMergeController.mergeSystemActive = true;
        var (e1, e2) = (World.Enemies()[0], World.Enemies()[1]);
        // e2's trigger object moves under a new "Holder" child of e2, keeping its local placement.
        Engine.Build(() => e2.triggerObj.transform.SetParent(Make.Obj("Holder", e2.transform).transform, false));
        // Both become mergeable melee enemies that cannot walk, so only the test moves them.
        foreach (var e in new[] { e1, e2 }) { e.type = EnemyType.Melee; e.hasUpperLevel = e.canMerge = true; e.canMove = false; }
        e2.transform.position = new Vector3(10.5f, 0, e2.transform.position.z);
        World.Run(0.1f);
        // At x 10.5, e1 lists e2's root object and its Enemy, not the holder; once e2 is at x 16,
        // both lists are empty.
        Assert.Equal(new object[] { e2.gameObject }, e1.enemiesInRange.ToArray());
        Assert.Equal(new object[] { e2 }, e1.enemiesInRangeScript.ToArray());

        e2.transform.position = new Vector3(16, 0, e2.transform.position.z);
        World.Run(0.1f);
        Assert.Empty(e1.enemiesInRange);
        Assert.Empty(e1.enemiesInRangeScript);
    }

    [Fact]
    public void An_enemy_that_lost_the_player_searches_again_when_the_alarm_calls_all_enemies()
    {
        World.StartLevel();
        var e = Frames.FirstEnemy();
        // With searchEnemyTime 1, the enemy searches after losing the player and has given up a
        // second later; TriggerAllEnemies then sets it searching again.
        e.eyeScript.searchEnemyTime = 1;
        World.Player.transform.position = new Vector3(8, 0, 0);
        World.Run(0.5f);
        Assert.True(e.eyeScript.seingPlayer);
        World.Player.transform.position = new Vector3(-10, 0, 0);
        World.Run(3.5f);
        Assert.True(e.eyeScript.searchingEnemy);
        World.Run(1f);
        Assert.False(e.eyeScript.seingPlayer || e.eyeScript.searchingEnemy);

        World.Scene.enemyController.TriggerAllEnemies();
        World.Run(3.5f);
        Assert.True(e.eyeScript.searchingEnemy);
    }

    [Fact]
    public void A_cinematic_attack_starts_the_named_attack_only()
    {
        World.StartLevel();
        Enemy e = null;
        Engine.Build(() =>
        {
            e = Scenes.Enemy(new Vector3(-3, 0, 0));
            var melee = e.attackController.listAttackDetail[0];
            // A kick dealing 20 shares the existing melee's combo list and before-attack event,
            // and with canAttack off only cinematic calls start attacks.
            e.attackController.listAttackDetail.Add(new EnemyAttackDetail { attackID = "kick", attackType = AttackType.Melee, meleeDamage = 20, comboList = melee.comboList, eventBeforeAttack = melee.eventBeforeAttack });
            e.attackController.canAttack = false;
        });
        World.Run(0.5f);
        Assert.True(e.eyeScript.seingPlayer);
        e.attackController.Melee_CinematicAttack("kick");
        // The kick starts within the same call, with only its own trigger set, and the active
        // damage is its 20.
        Assert.True(e.attackController.attackActive && e.anim.GetBool("kick") && !e.anim.GetBool("melee"));
        Assert.Equal(20, e.attackController.GetActiveMeleeDamage());

        e.animScript.MeleeEnd();
        World.Run(2f);
        // The kick trigger is reset by hand, so the final assert reads only what the unknown
        // "nothing" ID leaves: no attack and no kick.
        e.anim.ResetTrigger("kick");
        e.attackController.Melee_CinematicAttack("nothing");
        World.Run(0.5f);
        Assert.False(e.attackController.attackActive || e.anim.GetBool("kick"));
    }

    [Fact]
    public void After_a_jump_attack_that_lands_in_reach_it_swings_again()
    {
        World.StartLevel();
        var e = Frames.FirstEnemy();
        var ac = e.attackController;
        World.Run(1.5f);   // its first swing
        for (int i = 0; i < 300 && ac.IsAnyAttackActive(); i++) World.Run(1f / 60f);
        // The first detail serves as the jump. Put 2 units right of the player with
        // distanceMultiplier 0.5, the enemy lands 1 unit away, and exactly one 10-point swing must
        // follow.
        var jump = ac.listAttackDetail[0];
        jump.animMinDuration = 0.5f;      // a half-second leap
        jump.distanceMultiplier = 0.5f;   // landing halfway to the player, in its reach
        Frames.Put(e, World.Player.transform.position.x + 2);
        float health = World.Player.health;
        e.animScript.JumpAttack();   // as the jump clip's event does
        World.Run(2.5f);   // the leap, its recovery, the next preparation and swing
        Assert.Equal(health - 10, World.Player.health);
    }

    [Fact]
    public void Enemies_talk_again_after_a_daily_talk_ended()
    {
        World.StartLevel();
        // Two rounds each start the talk, expect a visible line within 0.1 s and none 2 s later;
        // the second round shows that a finished talk can start again.
        var es = World.Enemies();
        EnemyDailyTalk talk = null;
        Engine.Build(() =>
        {
            talk = Make.Obj("DailyTalk").AddComponent<EnemyDailyTalk>();
            foreach (var e in es) Make.AddTo(talk, "listEnemies", e);
            Make.Set(talk, "termID", "ENEMY_TALK_");
            Make.Set(talk, "dialogueCountOnSource", 3);
            Make.Set(talk, "dialogueTime", 0.5f);
            Make.Set(talk, "waitAfterDialogueTime", 0.2f);
            Make.Set(talk, "dialogueCount", 2f);
        });
        // True when any listed enemy's effect text is shown.
        bool Talking() => es.Any(e => Make.Get<UITextItem>(e.eCanvas, "effectText").gameObject.activeSelf);
        for (int round = 0; round < 2; round++)
        {
            talk.Dialogue_Start();
            World.Run(0.1f);
            Assert.True(Talking());
            World.Run(2f);
            Assert.False(Talking());
        }
    }

    [Fact]
    public void The_second_enemy_remarks_on_a_punch_and_dodges_back_after_it()
    {
        World.StartLevel();
        var e = World.Enemies()[1];
        Frames.Put(World.Player, e.transform.position.x - 0.9f);
        // With its own attacks off, only the player's punch matters. A certain remark and a
        // certain dodge follow it: text with some content shows, and a second later the enemy is
        // over 0.3 units further right, away from the player.
        e.attackController.canAttack = false;
        Make.Set(e, "dodgeRandomValue_AfterHit", 100f);
        Make.Set(e.eCanvas, "meleeDamageDialogueChance", 100f);
        World.Run(0.2f);
        InputSystem.Press("melee");
        World.Run(0.2f);
        var remark = Make.Get<UITextItem>(e.eCanvas, "effectText");
        Assert.True(remark.gameObject.activeSelf);
        Assert.NotEmpty(remark.txtPro.text);
        float x = e.transform.position.x;
        World.Run(1f);   // back on its feet, it slides away from the player
        Assert.True(e.transform.position.x > x + 0.3f);
    }
}
