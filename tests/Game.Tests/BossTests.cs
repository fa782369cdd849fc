// Bosses: the wrestler's phases, bar and death, the gravity anomaly's phase change, the shotgun boss, the artist, the antagonist's escape, the hand of boss chase and crush with their bars; slips mended on these paths.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;

public class BossTests
{
    /// <summary>
    /// Builds one melee attack detail with the given ID, starting disable flag and combo of attack
    /// IDs. It uses a fixed reach of 1.5 to 2 and a preparation time of 1 to 2. It gets an empty
    /// before-attack event and an empty jump-event list rather than nulls. Passing no combo IDs
    /// gives an empty combo list.
    /// </summary>
    static EnemyAttackDetail Attack(Enemy e, string id, bool disable, params string[] combo)
    {
        var d = new EnemyAttackDetail { attackID = id, attackType = AttackType.Melee, disable = disable, attackRange = new Vector2(1.5f, 2), attackPreparationTime = new Vector2(1, 2),
            comboList = combo.Select(c => new EnemyComboDetail { attackID = c }).ToList(), eventBeforeAttack = new UnityEvent(), listJumpAnimEvents = new List<EnemyAttackDetail.AnimationTimedEvent>() };
        e.attackController.listAttackDetail.Add(d);
        // The same object stays registered on the controller and also goes back to the caller, so
        // later assertions read the very fields the boss's phase changes write.
        return d;
    }

    /// <summary>
    /// Registers an action to run when the enemy's health falls to the given mark. In the wrestler
    /// test, one 120-point hit from 300 (to 180) is enough to pass the 200 mark.
    /// </summary>
    static void OnHealth(Enemy e, float health, UnityAction action)
    {
        var t = new Enemy.HealthTrigger { health = health, triggerEvent = new UnityEvent() };
        t.triggerEvent.AddListener(action);
        e.listHealthTrigger.Add(t);
    }

    /// <summary>
    /// Reads the health slider on the boss's canvas. The tests compare it with raw health points,
    /// so after 120 damage on 300 it reads 180, not a fraction.
    /// </summary>
    static float Bar(Enemy boss) => Make.Get<UIBossHealth>(boss.eCanvas, "uiBossHealth").slider.value;

    /// <summary>
    /// Drives the wrestler down in three hits. 300 to 180 passes the 200 mark (phase 2), 180 to 80
    /// passes the 100 mark (phase 3), and the last 100 kills it.
    /// </summary>
    [Fact]
    public void The_wrestler_changes_phase_at_its_health_marks_its_bar_follows_and_its_death_ends_the_fight()
    {
        World.StartLevel();
        Enemy boss = null;
        BossFunctions_Wrestler w = null;
        EnemyAttackDetail fly = null, combo = null, jump = null;
        Engine.Build(() =>
        {
            boss = Scenes.Boss(new Vector3(-10, 0, 0), BossType.Wrestler);
            // Max and current health are set together, so the bar starts full at 300.
            boss.healthMax = boss.health = 300;
            w = boss.gameObject.AddComponent<BossFunctions_Wrestler>();
            fly = Attack(boss, "melee_fly", true);
            combo = Attack(boss, "melee_combo", false, "melee", "melee2");
            jump = Attack(boss, "melee_jump_attack", true);
            OnHealth(boss, 200, () => w.NewPhase(2));
            OnHealth(boss, 100, () => w.NewPhase(3));
            // Besides the two phase marks, death is wired to the wrestler's OnDead, which the last
            // block relies on for the kill flag and the reward.
            boss.OnDeath_TriggerFunctions.AddListener(w.OnDead);
        });
        // The hologram phone is assigned after the build, from whichever UIHologramPhone the level
        // holds.
        Make.Set(w, "hologramPhone", Object.FindObjectOfType<UIHologramPhone>());
        World.Run(0.5f);
        Assert.Equal(300, Bar(boss));

        boss.TakeDamage(120);
        // Phase 2 enables the flying attack and swaps the combo's second step from melee2 to
        // melee3, while the jump attack stays off.
        Assert.False(fly.disable);
        Assert.Equal("melee3", combo.comboList[1].attackID);
        Assert.True(jump.disable);
        Assert.Equal(180, Bar(boss));

        boss.TakeDamage(100);
        // Only phase 3 turns the jump attack on.
        Assert.False(jump.disable);
        // Coins are read just before the killing hit, so the death's reward is measured on its
        // own: exactly 1000.
        var coins = World.Scene.coinController.Coin_Get();
        boss.TakeDamage(100);
        World.Run(0.1f);
        Assert.True(World.Scene.bossKilled);
        Assert.Equal(0, Bar(boss));
        Assert.Equal(coins + 1000, World.Scene.coinController.Coin_Get());
    }

    /// <summary>
    /// After NewPhase(2), neither the player nor the boss has control. The level still holds at 4.5
    /// seconds and has moved to the next build index by 6 seconds.
    /// </summary>
    [Fact]
    public void The_gravity_anomaly_takes_the_controls_and_changes_level_on_its_new_phase()
    {
        World.StartLevel();
        Enemy boss = null;
        Engine.Build(() =>
        {
            boss = Scenes.Boss(new Vector3(-10, 0, 0), BossType.GravityAnomaly);
            // The animation component goes on the animator's object, and the functions go on the
            // boss itself.
            boss.anim.gameObject.AddComponent<BossAnimation_GravityAnomaly>();
            boss.gameObject.AddComponent<BossFunctions_GravityAnomaly>();
        });
        World.Run(0.5f);
        boss.GetComponent<BossFunctions_GravityAnomaly>().NewPhase(2);
        Assert.False(World.Player.controlEnabled || boss.controlEnabled);
        World.Run(4.5f);
        Assert.Equal(Scenes.NewGameLevel, SceneManager.GetActiveScene().buildIndex);
        World.Run(1.5f);
        Assert.Equal(Scenes.NewGameLevel + 1, SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// The boss stands at x 5 and the player at x 4, one unit off. Each loop waits for a swing,
    /// ends it through its clip event and checks the stun: none after the first recovery, stunned
    /// after the second, as stunActionLimit 2 sets.
    /// </summary>
    [Fact]
    public void The_shotgun_boss_is_stunned_every_second_recovery_and_teleports_back_above_its_platform()
    {
        World.StartLevel();
        Enemy boss = null;
        BossFunctions_Shotgun s = null;
        Engine.Build(() =>
        {
            boss = Scenes.Boss(new Vector3(5, 0, 0), BossType.AlphaShotgun);
            boss.stunIncreaseSpeed = 0.5f;
            s = boss.gameObject.AddComponent<BossFunctions_Shotgun>();
            Make.Set(s, "stunActionActive", true);
            Make.Set(s, "stunActionLimit", 2);
            // Two platform markers at y 1, at x -20 and x -14, in that order.
            foreach (var x in new[] { -20f, -14f }) Make.AddTo(s, "listPlatform", Scenes.Marker("Platform", null, new Vector2(x, 1)));
        });
        World.Run(0.5f);
        World.Player.transform.position = new Vector3(4, 0, 0);
        for (int attack = 1; attack <= 2; attack++)
        {
            // Waits at most 180 frames, three seconds, for the next attack; the assert after it
            // fails if none started.
            for (int i = 0; i < 180 && !boss.attackController.attackActive; i++) World.Run(1f / 60f);
            Assert.True(boss.attackController.attackActive);
            boss.animScript.MeleeEnd();   // the attack clip's last event, then its recovery
            World.Run(0.05f);
            Assert.Equal(attack == 2, boss.stunActive);
            World.Run(1.1f);
        }

        // Teleporting out removes control and hides the trigger object. The next platform is then
        // the second marker, (-14, 1), and teleporting back puts the boss 3 units above it at
        // (-14, 4) with portal_come set.
        s.TeleportOutOfScene();
        Assert.False(boss.controlEnabled || boss.triggerObj.activeSelf);
        Assert.Equal(new Vector2(-14, 1), s.GetNextPlatformPos());
        s.TeleportBackToScene();
        Assert.Equal(new Vector2(-14, 4), (Vector2)boss.transform.position);
        Assert.True(boss.anim.GetBool("portal_come"));
    }

    [Fact]
    public void The_shotgun_boss_sends_coin_after_coin_from_its_spawn_points()
    {
        World.StartLevel();
        BossFunctions_Shotgun s = null;
        Engine.Build(() =>
        {
            // The boss sits at x 20 and the only coin point at (5, 5), so a CoinsLong bullet left
            // of x 15 cannot be one still at the boss.
            s = Scenes.Boss(new Vector3(20, 0, 0), BossType.AlphaShotgun).gameObject.AddComponent<BossFunctions_Shotgun>();
            Make.AddTo(s, "listCoinSpawnPos", Scenes.Marker("CoinPoint", null, new Vector2(5, 5)).transform);
        });
        World.Run(0.5f);
        s.Coroutine_CoinsSpawn_Start();
        World.Run(5.5f);   // the first coin after 1 s, the next after its warning blinks and 3 s
        Assert.Contains(Object.FindObjectsOfType<Bullet>(), b => b.bulletType == BulletTypes.CoinsLong && b.transform.position.x < 15);
        // The run must also end without any exception recorded by the engine.
        Assert.Empty(Engine.exceptions);
    }

    /// <summary>
    /// Health starts at 100. A 50-point hit while hanging leaves it at 100, the same hit after the
    /// hang breaks takes it to 50, and the 3 s backToHangTime brings invincibility back.
    /// </summary>
    [Fact]
    public void The_artist_cannot_be_hurt_while_hanging_falls_when_its_hang_breaks_and_hangs_again_later()
    {
        World.StartLevel();
        Enemy boss = null;
        BossFunctions_Artist a = null;
        BreakableObj hang = null;
        Engine.Build(() =>
        {
            boss = Scenes.Boss(new Vector3(-10, 4, 0), BossType.Artist);
            a = boss.gameObject.AddComponent<BossFunctions_Artist>();
            // With electricBarrierPhase on, the first assert expects the hanging artist to be
            // invincible with its collider off.
            Make.Set(a, "electricBarrierPhase", true);
            Make.Set(a, "backToHangTime", 3f);
            // The breakable hang sits one unit under the boss. Its break event is wired to
            // Stop_ElectricBarrierHang, the path that BreakTheObj drives below.
            hang = Scenes.Pot("Hang", new Vector3(-10, 3, 0));
            Make.Get<UnityEvent>(hang, "Event_OnBreak").AddListener(a.Stop_ElectricBarrierHang);
            Make.Set(a, "breakableObj_OnHang", hang);
            Make.Set(a, "killzoneToKillEnemies", Scenes.Killzone(new Vector3(12, 0, 0), new Vector2(10, 4)));
            // One barrier set holding one moving platform at x -30 is parented under a set holder
            // and listed on it, in the shape list_movingObjsParent holds.
            var set = Make.Obj("Barriers").AddComponent<MovingObjects>();
            set.listMovingObj.Add(Scenes.Platform(new Vector3(-30, 2, 0), 2, new Vector2(-30, -26)));
            var sets = Make.Obj("BarrierSets").AddComponent<MovingObjects_Parent>();
            set.transform.SetParent(sets.transform);
            sets.list_movingObjects.Add(set);
            Make.AddTo(a, "list_movingObjsParent", sets);
        });
        // The killzone is switched off before time runs; even so, after the break no enemy but the
        // boss may remain.
        Make.Get<Killzone>(a, "killzoneToKillEnemies").gameObject.SetActive(false);
        World.Run(0.5f);
        Assert.True(boss.invincible && !boss.col.enabled);
        boss.TakeDamage(50);
        Assert.Equal(100, boss.health);

        hang.BreakTheObj();
        World.Run(0.2f);
        Assert.False(boss.invincible);
        Assert.DoesNotContain(World.Enemies(), e => e != boss);
        boss.TakeDamage(50);
        Assert.Equal(50, boss.health);
        World.Run(3f);
        Assert.True(boss.invincible);
    }

    /// <summary>
    /// Three points sit at x -20 (under the platform), -15 and -10, with the boss starting at -10.
    /// Because -15 must never come up and no teleport may repeat the previous position, the four
    /// teleports can only alternate between -20 and -10.
    /// </summary>
    [Fact]
    public void The_escaping_antagonist_never_teleports_to_its_last_point_or_the_players_rides_only_a_platform_point_and_fires_the_event_of_each_count()
    {
        World.StartLevel();
        Enemy boss = null;
        BossFunctions_Antagonist_Escape esc = null;
        var points = new List<Transform>();
        var platform = Make.Obj("Platform").transform;
        int second = 0;
        Engine.Build(() =>
        {
            boss = Scenes.Boss(new Vector3(-10, 0, 0), BossType.None);
            esc = boss.gameObject.AddComponent<BossFunctions_Antagonist_Escape>();
            Make.Set(esc, "player", Object.FindObjectOfType<Player>());
            foreach (var x in new[] { -20f, -15f, -10f }) points.Add(Scenes.Marker("TeleportPos", x == -20f ? platform : null, new Vector2(x, 0)).transform);
            Make.Set(esc, "listTeleportPos", points);
            // The event bound to index 2 counts its calls; over four teleports it must fire
            // exactly once.
            var ev = new IntEvent { index = 2, events = new UnityEvent() };
            ev.events.AddListener(() => second++);
            Make.AddTo(esc, "listEvent_Teleport", ev);
        });
        World.Run(0.5f);
        var seen = new List<float>();
        for (int i = 0; i < 4; i++)
        {
            esc.TeleportToRandomPos();
            seen.Add(boss.transform.position.x);
            // The boss is parented to the platform only when it lands on the -20 point, and has no
            // parent anywhere else.
            Assert.Same(seen[i] == -20f ? platform : null, boss.transform.parent);
        }
        Assert.DoesNotContain(-15f, seen);
        for (int i = 1; i < 4; i++) Assert.NotEqual(seen[i - 1], seen[i]);
        Assert.Equal(1, second);
    }

    /// <summary>
    /// Two wall-layer chains stand at x -26 and -22, ahead of the hand at x -30 and at its height.
    /// The first loop waits up to three seconds for health to fall to 10 or below and expects the
    /// bar at exactly 10. The second waits for the single death, with the bar at 0.
    /// </summary>
    [Fact]
    public void The_chasing_hand_breaks_chains_losing_speed_and_health_and_stays_stopped_once_dead()
    {
        World.StartLevel();
        HandOfBoss hand = null;
        int died = 0;
        Engine.Build(() =>
        {
            hand = Scenes.HandChase(new Vector3(-30, 3, 0));
            foreach (var x in new[] { -26f, -22f })
            {
                var chain = Make.Obj("Chain", null, "Wall", Scenes.LayerWall);
                chain.transform.position = new Vector3(x, 3, 0);
                chain.AddComponent<BoxCollider2D>();
            }
        });
        // The death event is hooked after the build; the counter proves it fires exactly once.
        Make.Get<UnityEvent>(hand, "event_OnDeath").AddListener(() => died++);
        var bar = Make.Get<UIBossHealth>(hand, "uiBossHealth");
        for (int i = 0; i < 180 && Make.Get<float>(hand, "healthCur") > 10; i++) World.Run(1f / 60f);
        Assert.Equal(10, bar.slider.value);
        for (int i = 0; i < 180 && died == 0; i++) World.Run(1f / 60f);
        Assert.Equal(1, died);
        Assert.Equal(0, bar.slider.value);
        // Once dead, the hand must not move at all across half a second.
        float x0 = hand.transform.position.x;
        World.Run(0.5f);
        Assert.Equal(x0, hand.transform.position.x);
    }

    /// <summary>
    /// After half a second the player has 70 health, 30 lost to the slam. With the player then
    /// moved to x 6 and stilled, the hand must vanish within two seconds and reappear 0.6 s later
    /// at x 6.
    /// </summary>
    [Fact]
    public void A_crushing_hand_slams_the_player_and_comes_again_where_the_player_is()
    {
        World.StartLevel();
        HandOfBoss_Crush hand = null;
        Engine.Build(() => hand = Scenes.HandCrush(new Vector3(0, 4, 0), -3, 0, Scenes.HandController(20)));
        World.Run(0.5f);
        Assert.Equal(70, World.Player.health);
        World.Player.transform.position = new Vector3(6, 0, 0);
        // Zeroing the velocity keeps the player at x 6, so the comparison with the hand's x is
        // exact.
        World.Player.rBody.velocity = Vector2.zero;
        for (int i = 0; i < 120 && hand.gameObject.activeSelf; i++) World.Run(1f / 60f);
        Assert.False(hand.gameObject.activeSelf);
        World.Run(0.6f);
        Assert.True(hand.gameObject.activeSelf);
        Assert.Equal(6f, hand.transform.position.x);
    }

    /// <summary>
    /// Two hands share one controller of 10 health, and each sits over an electrified platform
    /// three units below it. Within one second the controller's death event fires exactly once, its
    /// bar reads 0 and IsAlive is false.
    /// </summary>
    [Fact]
    public void Hands_slamming_on_electrified_platforms_wear_down_the_boss_bar_and_its_death_fires_once()
    {
        World.StartLevel();
        HandOfBoss_Controller boss = null;
        int died = 0;
        Engine.Build(() =>
        {
            boss = Scenes.HandController(10);
            foreach (var x in new[] { -20f, -30f })
            {
                Scenes.HandCrush(new Vector3(x, 4, 0), -3, 0, boss);
                Scenes.Electrified(new Vector3(x, 1, 0), new Vector2(2, 0.5f));
            }
        });
        Make.Get<UnityEvent>(boss, "events_OnDeath").AddListener(() => died++);
        World.Run(1f);
        Assert.Equal(1, died);
        Assert.Equal(0, Make.Get<UIBossHealth>(boss, "uiBossHealth").slider.value);
        Assert.False(boss.IsAlive());
    }

    /// <summary>
    /// The first hand's extremes show a sideways slam: x reaches -23, 3 left of its base, while y
    /// never drops below 5. phase tracks the slam out, the return to exactly x -20, the frames
    /// spent there and the departure for the second slam.
    /// </summary>
    [Fact]
    public void A_hand_turned_minus_90_degrees_slams_sideways_and_waits_its_own_time_before_the_next_slam()
    {
        World.StartLevel();
        HandOfBoss_Crush hand = null, half = null;
        Engine.Build(() =>
        {
            hand = Scenes.HandCrush(new Vector3(-20, 5, 0), -3, -90);
            Make.Set(hand, "consecutiveCrushes", 2);
            Make.Set(hand, "waitBeforeCrush_Consecutive", 1f);
            // a second one whose follow-up slam covers half the range from a base moved toward the target
            half = Scenes.HandCrush(new Vector3(-20, 10, 0), -3, -90);
            Make.Set(half, "consecutiveCrushes", 2);
            Make.Set(half, "rangePercentageDecreaseOnConsecutive", 50f);
        });
        float minX = -20, minY = 5, halfMinX = -20, halfMinY = 10;
        int atBase = 0, phase = 0;
        // 150 frames at 1/60 s each cover 2.5 seconds.
        for (int i = 0; i < 150; i++)
        {
            World.Run(1f / 60f);
            float x = hand.transform.position.x;
            minX = Mathf.Min(minX, x);
            minY = Mathf.Min(minY, hand.transform.position.y);
            halfMinX = Mathf.Min(halfMinX, half.transform.position.x);
            halfMinY = Mathf.Min(halfMinY, half.transform.position.y);
            // The threshold -22.9 rather than -23 lets the slam count as reached despite
            // frame-sized steps.
            if (phase == 0 && x < -22.9f) phase = 1;
            else if (phase == 1 && x == -20f) { phase = 2; atBase = 1; }
            else if (phase == 2) { if (x == -20f) atBase++; else phase = 3; }
        }
        Assert.Equal(-23f, minX, 2);
        Assert.Equal(5f, minY, 2);
        Assert.Equal(3, phase);
        // atBase counts frames at 1/60 s, so 54 to 72 frames at the base pass; the 1 s
        // waitBeforeCrush_Consecutive gives about 60.
        Assert.InRange(atBase / 60f, 0.9f, 1.2f);
        // its follow-up slam and returns stay on its sideways line too
        Assert.Equal(-23f, halfMinX, 2);
        Assert.Equal(10f, halfMinY, 2);
    }
}
