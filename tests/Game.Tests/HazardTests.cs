// Hazards: electricity and its cable, killzones, crushers, a falling object, an explosion, a trap; slips mended on these paths.
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class HazardTests
{
    /// <summary>
    /// The checks here come 0.05 s after the player and the first enemy are put on the floor. The
    /// floor is centred at x 2 and 3 wide. The cable at x 6 is linked to it, so shooting the cable
    /// is what switches the floor off.
    /// </summary>
    [Fact]
    public void Electricity_hurts_the_player_and_an_enemy_until_a_shot_cuts_its_cable()
    {
        World.StartLevel();
        var p = World.Player;
        var e = World.Enemies()[0];
        ElectrifiedObj floor = null;
        Engine.Build(() =>
        {
            floor = Scenes.Electrified(new Vector3(2, 0, 0), new Vector2(3, 2));
            Make.Set(floor, "soundOn", true);   // with a looping on-sound but no off sound
            Scenes.Cable(new Vector3(6, 0, 0), floor);
        });
        // Two steps must come before the later "fire" press can shoot the cable: the ranged weapon
        // is cached as owned, and the pistol is picked up with ammo.
        SaveSystem.Cache_Equipment(SaveData_Equipment_Key.RangedWeapon, true);
        p.TakePickup(PickupTypes.Pistol, 5);
        World.Run(0.5f);
        Frames.Put(p, 1);
        Frames.Put(e, 3);
        World.Run(0.05f);
        // After this short contact the player has dropped from 100 to exactly 80. The enemy is
        // only checked for some loss.
        Assert.Equal(80, p.health);
        Assert.True(e.health < 100);
        // The soundOn flag set at build gives the live floor a valid looping instance.
        Assert.True(Make.Get<FMOD.Studio.EventInstance>(floor, "soundInstance_ElectricOn").isValid());

        // The player is moved off the floor to x -1 and the enemy away to x 20, so neither is on
        // the floor while the cable is shot.
        Frames.Put(p, -1);
        Frames.Put(e, 20);
        World.Run(1f);
        InputSystem.Press("fire");
        World.Run(0.5f);
        // The floor's active flag going false shows that the shot reached the cable linked to it.
        Assert.False(floor.active);
        // switched off by the cut, its on-sound stops
        Assert.False(Make.Get<FMOD.Studio.EventInstance>(floor, "soundInstance_ElectricOn").isValid());
        // The player is put back on the floor after the cut, and his health must stay at 80. A
        // switched-off floor deals no damage.
        Frames.Put(p, 2);
        World.Run(0.5f);
        Assert.Equal(80, p.health);
    }

    /// <summary>
    /// The floor at x 10, where the first enemy stands, is built switched off by the false
    /// argument. It is switched on only once the roll is confirmed.
    /// </summary>
    [Fact]
    public void Electricity_still_hurts_enemies_while_the_player_dodges()
    {
        World.StartLevel();
        var e = World.Enemies()[0];
        ElectrifiedObj floor = null;
        Engine.Build(() => floor = Scenes.Electrified(new Vector3(10, 0, 0), new Vector2(2, 2), false));
        World.Run(0.5f);
        InputSystem.Press("roll");
        World.Run(1f / 60f);
        Assert.True(World.Player.dodgeMove);
        // The toggle comes while dodgeMove is true, so the enemy's damage is taken during the
        // player's dodge. Two 60 Hz frames are enough for the hit.
        floor.ElectricToggle();
        World.Run(2f / 60f);
        Assert.True(e.health < 100);
    }

    [Fact]
    public void A_warned_hazard_disabled_during_its_warning_switches_on_when_enabled_again()
    {
        World.StartLevel();
        ElectrifiedObj floor = null;
        Engine.Build(() =>
        {
            floor = Scenes.Electrified(new Vector3(10, 0, 0), new Vector2(2, 2), false);
            // warnBeforeElectric is set by name. With it, a toggle starts a warning instead of
            // switching the floor on at once.
            Make.Set(floor, "warnBeforeElectric", true);
        });
        World.Run(0.5f);
        floor.ElectricToggle();
        World.Run(0.5f);
        // disabled and enabled again halfway through its one-second warning
        floor.gameObject.SetActive(false);
        floor.gameObject.SetActive(true);
        // 1.5 s covers the rest of the warning with time to spare. An enabled BoxCollider2D is
        // taken as the sign that the floor came on.
        World.Run(1.5f);
        Assert.True(floor.GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void A_killzone_kills_the_enemies_and_the_player_that_enter_it()
    {
        World.StartLevel();
        var e = World.Enemies()[0];
        World.Run(0.5f);
        // The killzone is built at x 10, over the first enemy, after the level has run for 0.5 s.
        Engine.Build(() => Scenes.Killzone(new Vector3(10, 0, 0), new Vector2(2, 2)));
        World.Run(0.1f);
        // Unity's overloaded == reports a destroyed object as null, so this checks that the enemy
        // was destroyed.
        Assert.True(e == null);
        // enemyCount must read 1 afterwards, so the scene counted the kill too.
        Assert.Equal(1, World.Scene.enemyCount);
        Frames.Put(World.Player, 10);
        World.Run(0.05f);
        // Health reads 0, not just lower: entering a killzone kills outright.
        Assert.Equal(0, World.Player.health);
    }

    [Fact]
    public void A_crusher_crushes_the_player_under_it_and_a_crusher_turned_minus_90_degrees_moves_sideways()
    {
        World.StartLevel();
        CrushPlatform down = null, side = null;
        Engine.Build(() =>
        {
            // The down crusher starts above the player's spot at the origin and must move below
            // its start of 2.5.
            down = Scenes.Crusher(new Vector3(0, 2.5f, 0), -2);
            // The crusher turned -90 must travel only along x. Its lowest x reaches -22, which is
            // 2 from its start at -20, while its y never drops below 5.
            side = Scenes.Crusher(new Vector3(-20, 5, 0), -2, -90);
        });
        float minX = -20, minY = 5;
        // Sixty steps of 1/60 s make one second. Minimums are tracked every frame because a
        // crusher may move back after its stroke.
        for (int i = 0; i < 60; i++)
        {
            World.Run(1f / 60f);
            minX = Mathf.Min(minX, side.transform.position.x);
            minY = Mathf.Min(minY, side.transform.position.y);
        }
        Assert.Equal(0, World.Player.health);
        Assert.True(down.transform.position.y < 2.5f);
        Assert.Equal(-22f, minX, 1);
        Assert.Equal(5f, minY, 1);
    }

    [Fact]
    public void A_falling_object_kills_under_it_until_it_lands()
    {
        World.StartLevel();
        FallWithGravity crate = null;
        Killzone kill = null;
        Engine.Build(() =>
        {
            var go = Make.Obj("Crate", null, "Box");
            go.transform.position = new Vector3(0, 2, 0);
            go.AddComponent<BoxCollider2D>();
            crate = go.AddComponent<FallWithGravity>();
            // The killzone sits just under the crate at y 1.2 and is given the crate's transform.
            // It starts inactive, so the hanging crate harms no one.
            kill = Scenes.Killzone(new Vector3(0, 1.2f, 0), new Vector2(1, 0.5f), go.transform);
            kill.gameObject.SetActive(false);
            Make.Set(crate, "killzone", kill);
        });
        int landed = 0;
        // The private event_OnFall is read by name and counted, to check that it fires once on
        // landing.
        Make.Get<UnityEngine.Events.UnityEvent>(crate, "event_OnFall").AddListener(() => landed++);
        World.Run(0.5f);
        Assert.Equal(100, World.Player.health);

        crate.FallToGround();   // a cut rope or a trigger drops it
        // FallToGround turns the killzone on at once, before any frame runs.
        Assert.True(kill.gameObject.activeSelf);
        crate.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -10);   // the stand-in has no gravity: the fall it would give
        World.Run(0.05f);
        Assert.Equal(0, World.Player.health);
        var floor = GameObject.Find("Floor").GetComponent<BoxCollider2D>();
        // A collision with the level's Floor is sent directly as the landing. After it, the
        // Rigidbody2D must be gone and the killzone off.
        crate.SendMessage("OnCollisionEnter2D", new Collision2D { collider = floor });
        World.Run(0.05f);
        Assert.Equal(1, landed);
        Assert.Null(crate.GetComponent<Rigidbody2D>());
        Assert.False(kill.gameObject.activeSelf);
    }

    [Fact]
    public void An_explosion_warns_then_blasts_the_player_and_an_enemy_and_the_barrel_is_gone()
    {
        World.StartLevel();
        var e = World.Enemies()[0];
        Explode barrel = null;
        // The barrel is built at x 1.5, close to the player at the origin. The enemy is put at x
        // 3, also within reach.
        Engine.Build(() => barrel = Scenes.Barrel(new Vector3(1.5f, 0, 0)));
        World.Run(0.5f);
        Frames.Put(e, 3);
        barrel.ExplodeStartWithWarning();
        // The warning sprite shows as soon as the warning starts.
        Assert.True(barrel.srExplodeWarning.gameObject.activeSelf);
        // Timing of the blast: no damage at 0.4 s, then 30 damage to the player by 0.7 s.
        World.Run(0.4f);
        Assert.Equal(100, World.Player.health);
        World.Run(0.3f);
        Assert.Equal(70, World.Player.health);
        Assert.True(e.health < 100);
        barrel.ExplodeEnd_WithDelay();   // the explosion clip's event
        World.Run(0.1f);
        // Unity's == reads null once the barrel object has been destroyed.
        Assert.True(barrel == null);
    }

    [Fact]
    public void A_trap_fires_enemy_bullets_at_the_player_on_its_timer()
    {
        World.StartLevel();
        // The checks bracket the trap's timing: no hit by 0.9 s, a first hit by 1.5 s, and a
        // further hit within the next second.
        Engine.Build(() => Scenes.Trap(new Vector3(-6, 0, 0), BulletTypes.Pistol, 1));
        World.Run(0.9f);
        Assert.Equal(100, World.Player.health);
        World.Run(0.6f);
        Assert.True(World.Player.health < 100);
        float after = World.Player.health;
        World.Run(1f);
        Assert.True(World.Player.health < after);
    }
}
