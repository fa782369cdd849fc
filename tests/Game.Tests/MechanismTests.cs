// Level mechanisms: moving platforms, elevators, a door opened by a shot button, breakables kept broken by checkpoints, the portal, trampoline portals, triggers; slips mended on these paths.
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

public class MechanismTests
{
    [Fact]
    public void A_platform_with_its_arrow_waits_for_its_trigger_then_moves_and_reverses_at_its_end()
    {
        World.StartLevel();
        MovingObject m = null;
        Engine.Build(() =>
        {
            // The platform starts at x -10 with speed 4. Its range runs from -10 to -6, the end
            // that the later maximum check expects.
            m = Scenes.Platform(new Vector3(-10, 2, 0), 4, new Vector2(-10, -6));
            // waitForTrigger holds it still until SetSpeed is called, so its x is unchanged after
            // 0.5 s.
            m.waitForTrigger = true;
        });
        World.Run(0.5f);
        Assert.Equal(-10f, m.transform.position.x);

        m.SetSpeed(4);   // its trigger's event
        World.Run(0.5f);
        // At speed 4 for 0.5 s it covers 2, ending near -8. The range allows for start-up timing.
        Assert.InRange(m.transform.position.x, -8.5f, -7.5f);
        float maxX = -10;
        // In one more second of frames it reaches -6 exactly and turns back.
        for (int i = 0; i < 60; i++) { World.Run(1f / 60f); maxX = Mathf.Max(maxX, m.transform.position.x); }
        Assert.Equal(-6f, maxX);
        // After the turn its speed is negative and it has come back below -7.
        Assert.True(m.speed < 0 && m.transform.position.x < -7);
    }

    [Fact]
    public void Platforms_leaving_the_view_or_meeting_their_trigger_come_back_beside_their_targets_by_both_their_sides()
    {
        World.StartLevel();
        MovingObject m = null, back = null;
        Engine.Build(() =>
        {
            // Speed -10 takes the platform left out of the view. It comes back on the right of the
            // target at x 30: 30 plus the target's rightWidth 3 plus its own rightWidth 1 gives
            // 34.
            m = Scenes.Platform(new Vector3(-8, 2, 0), -10, Vector2.zero);
            m.gameObject.AddComponent<ObjectWithSides>().rightWidth = 1;
            var target = Scenes.Marker("Target", null, new Vector2(30, 2));
            target.AddComponent<ObjectWithSides>().rightWidth = 3;
            m.teleportAfterExit = true;
            m.teleportTarget = target.transform;

            // a reverse one moving right comes back left of its target, past the view's right edge or at its trigger
            back = Scenes.Platform(new Vector3(0, 4, 0), 20, Vector2.zero);
            back.gameObject.AddComponent<ObjectWithSides>().leftWidth = 1;
            var backTarget = Scenes.Marker("BackTarget", null, new Vector2(-30, 4));
            backTarget.AddComponent<ObjectWithSides>().leftWidth = 3;
            // teleportAfterExit_Reverse brings it back on the target's left. That is -30 minus the
            // target's leftWidth 3 minus its own leftWidth 1, so -34.
            back.teleportAfterExit = back.teleportAfterExit_Reverse = true;
            back.teleportTarget = backTarget.transform;
            // The trigger flags are private and set by name. The trigger marker at x 60 gets a
            // BoxCollider2D so it can be sent as the entering collider.
            Make.Set(back, "teleportByTrigger", true);
            Make.Set(back, "teleportByTrigger_Sides", true);
            back.teleportTriggerTarget = Scenes.Marker("Trigger", null, new Vector2(60, 4)).AddComponent<BoxCollider2D>().transform;
        });
        float maxX = -8, backMaxX = 0, backMinX = 0;
        // Extremes are tracked every frame because a teleport moves the platform in a single jump.
        for (int i = 0; i < 60; i++)
        {
            World.Run(1f / 60f);
            maxX = Mathf.Max(maxX, m.transform.position.x);
            backMaxX = Mathf.Max(backMaxX, back.transform.position.x);
            backMinX = Mathf.Min(backMinX, back.transform.position.x);
        }
        Assert.Equal(34f, maxX);
        Assert.True(Camera.main.WorldToViewportPoint(new Vector3(backMaxX, 4, 0)).x > 1);   // out of the view before it came back
        Assert.Equal(-34f, backMinX);

        // An entry to the trigger, sent by hand, must place the platform at the same -34. So the
        // sides rule also applies to trigger teleports.
        back.SendMessage("OnTriggerEnter2D", back.teleportTriggerTarget.GetComponent<Collider2D>());
        Assert.Equal(-34f, back.transform.position.x);
    }

    [Fact]
    public void A_platform_leaving_the_view_for_good_is_put_away_with_its_move_sound_stopped()
    {
        World.StartLevel();
        MovingObject m = null;
        Engine.Build(() =>
        {
            m = Scenes.Platform(new Vector3(-8, 2, 0), -10, Vector2.zero);
            m.destroyAfterExit = true;
            // The Container sound type, with a SoundParent child, makes the moving platform hold a
            // move-sound instance.
            Make.Set(m, "soundType", PlatformSoundType.Container);
            Make.Set(m, "soundParent", Make.Obj("Sound", m.transform).AddComponent<SoundParent>());
        });
        World.Run(0.1f);
        // The handle is read while the platform still moves, so its validity can be checked after
        // the platform is gone.
        var sound = Make.Get<FMOD.Studio.EventInstance>(m, "soundInstance_Move");
        Assert.True(sound.isValid());
        // One second at speed -10 takes it out of the view. destroyAfterExit then leaves the
        // object inactive, and its sound instance invalid.
        World.Run(1f);
        Assert.False(m.gameObject.activeSelf);
        Assert.False(sound.isValid());
    }

    [Fact]
    public void An_elevator_sinks_under_the_player_rises_back_when_he_leaves_and_stops_with_its_stop_sound()
    {
        World.StartLevel();
        Elevator lift = null;
        // The elevator's top is at y -1. Putting the player on it at x 3 makes it sink below -1.1
        // within 0.2 s.
        Engine.Build(() => lift = Scenes.Elevator(new Vector3(3, -1, 0)));
        World.Run(0.5f);
        Frames.Put(World.Player, 3);
        World.Run(0.2f);
        Assert.True(lift.transform.position.y < -1.1f);

        Frames.Put(World.Player, -5);
        // With the player moved to x -5, 3 s is enough for the elevator to rise back to exactly
        // -1.
        World.Run(3f);
        Assert.Equal(-1f, lift.transform.position.y);

        // Console output is captured in a StringWriter and restored in finally, so later tests
        // keep the normal console even if the call throws.
        var log = new StringWriter();
        var console = System.Console.Out;
        System.Console.SetOut(log);
        try { lift.Sound_Play_ElevatorStop(); }   // its arrival event
        finally { System.Console.SetOut(console); }
        // The stop call must log only the stop event path, never the start one.
        Assert.Contains("event:/Elevator_Stop", log.ToString());
        Assert.DoesNotContain("event:/Elevator_Start", log.ToString());
    }

    [Fact]
    public void A_shot_on_a_button_opens_its_door()
    {
        World.StartLevel();
        var p = World.Player;
        var door = Object.FindObjectOfType<Door>();
        ProjectileButton button = null;
        Engine.Build(() => button = Scenes.Button(new Vector3(27, 0, 0)));
        // linkedDoorList is private, so the level's Door is added to it by name.
        Make.AddTo(button, "linkedDoorList", door);
        SaveSystem.Cache_Equipment(SaveData_Equipment_Key.RangedWeapon, true);
        p.TakePickup(PickupTypes.Pistol, 5);
        // The player is put at x 24, three units left of the button at 27, and the level settles
        // 0.5 s before the shot.
        Frames.Put(p, 24);
        World.Run(0.5f);
        InputSystem.Press("fire");
        World.Run(0.3f);
        // A hit on the button opens the door, deactivates the door's wallTrigger object and sets
        // the button animator's "on" bool.
        Assert.True(door.doorOpened);
        Assert.False(Make.Get<GameObject>(door, "wallTrigger").activeSelf);
        Assert.True(button.GetComponent<Animator>().GetBool("on"));
    }

    [Fact]
    public void The_automatic_door_opens_before_the_player_who_walks_through_it_to_the_portal()
    {
        World.StartLevel();
        var door = Object.FindObjectOfType<Door>();
        // The player starts at x 27 and holds right, and the automatic door opens within 0.3 s.
        Frames.Put(World.Player, 27);
        InputSystem.Hold("move", 1f);
        World.Run(0.3f);
        Assert.True(door.doorOpened);
        World.Run(3f);
        // Walking on for 3 s reaches the portal, which loads the build index right after
        // NewGameLevel.
        Assert.Equal(Scenes.NewGameLevel + 1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void A_players_shot_fires_a_trigger_by_bullet()
    {
        World.StartLevel();
        var p = World.Player;
        TriggerByBullet trigger = null;
        Engine.Build(() => trigger = Scenes.TriggerBox<TriggerByBullet>(3));
        // bulletType is set by name to Pistol, so the player's pistol shot is the bullet that
        // fires the trigger.
        Make.Set(trigger, "bulletType", BulletTypes.Pistol);
        bool fired = false;
        trigger.TriggerFunctions.AddListener(() => fired = true);
        SaveSystem.Cache_Equipment(SaveData_Equipment_Key.RangedWeapon, true);
        p.TakePickup(PickupTypes.Pistol, 5);
        World.Run(0.5f);
        InputSystem.Press("fire");
        World.Run(0.3f);
        Assert.True(fired);
    }

    [Fact]
    public void A_broken_pot_stays_broken_after_the_restart_from_a_later_checkpoint()
    {
        // The pot is built in the StartLevel callback, so a restart creates a fresh one, as the
        // NotSame check below requires.
        World.StartLevel(() => Scenes.Pot("Pot_1", new Vector3(5, 0, 0)));
        var pot = Object.FindObjectOfType<BreakableObj>();
        var melee = World.Player.meleeScript.gameObject;   // the player's swing reaches it
        // The melee object is switched on only for the sent trigger entry, then switched off
        // again.
        melee.SetActive(true);
        pot.SendMessage("OnTriggerEnter2D", melee.GetComponent<Collider2D>());
        melee.SetActive(false);
        // A false breakable flag marks the pot as broken.
        Assert.False(pot.breakable);
        var cp = Object.FindObjectOfType<CheckpointTrigger>();
        // The checkpoint is reached after the break, so the saved state includes the broken pot.
        cp.SendMessage("OnTriggerEnter2D", World.Player.coll);
        Engine.Run(0.1f);

        // Damage far above the player's health kills him. The 5 s that follow cover the restart.
        World.Player.Damage(10000, DamageType.Default);
        Engine.Run(5f);
        var again = Object.FindObjectOfType<BreakableObj>();
        Assert.NotSame(pot, again);
        // The restarted pot starts already broken: it is not breakable, its collider is off and
        // its animator has break_instant set.
        Assert.False(again.breakable || again.coll.enabled);
        Assert.True(again.GetComponent<Animator>().GetBool("break_instant"));
    }

    [Fact]
    public void The_portal_opens_when_its_enemies_are_gone_and_takes_the_player_to_the_next_level()
    {
        // Before the level runs, the portal is set to check by itself, with its collider and
        // sprite off.
        World.StartLevel(() =>
        {
            var portal = GameObject.FindGameObjectWithTag("PortalToNextScene").GetComponent<Portal>();
            portal.autoCheck = true;
            portal.GetComponent<BoxCollider2D>().enabled = false;
            portal.GetComponent<SpriteRenderer>().enabled = false;
        });
        var portal = World.Scene.portalScript;
        World.Run(0.5f);
        Frames.Put(World.Player, 40);
        World.Run(0.5f);
        // While enemies live, the player at x 40 finds the portal inactive and the scene
        // unchanged.
        Assert.False(portal.active);
        Assert.Equal(Scenes.NewGameLevel, SceneManager.GetActiveScene().buildIndex);

        // The player is moved back to x 35 before the enemies die, so he enters the portal only
        // after it has opened.
        Frames.Put(World.Player, 35);
        foreach (var e in World.Enemies()) e.TakeDamage(1000);
        World.Run(1f);
        Assert.True(portal.active);
        Frames.Put(World.Player, 40);
        World.Run(3f);
        Assert.Equal(Scenes.NewGameLevel + 1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void A_dodge_into_a_trampoline_portal_carries_the_player_to_its_exit_and_launches_him()
    {
        World.StartLevel();
        var p = World.Player;
        PortalTrampoline pad = null;
        // The pad sits at x 2, and its exit is at y 8 straight above it.
        Engine.Build(() => pad = Scenes.Trampoline(new Vector3(2, 0, 0), new Vector3(2, 8, 0)));
        World.Run(0.5f);
        Frames.Put(p, 2);
        World.Run(0.1f);
        InputSystem.Press("roll");
        World.Run(0.3f);
        Assert.True(p.inPortalTrampoline);
        // The loop runs at most 90 frames, 1.5 s, and stops early once he is out of the portal.
        for (int i = 0; i < 90 && p.inPortalTrampoline; i++) World.Run(1f / 60f);
        Assert.False(p.inPortalTrampoline);
        // He counts as launched when he is above 7 and still moving up.
        Assert.True((p.transform.position.y > 7) && (p.rBody.velocity.y > 0));

        // a pad left at its default speed 0 places him at its exit
        Make.Set(pad, "speed", 0f);
        // 3 s lets the first launch play out before the second try.
        World.Run(3f);
        Frames.Put(p, 2);
        World.Run(0.1f);
        InputSystem.Press("roll");
        World.Run(0.1f);
        for (int i = 0; i < 90 && p.inPortalTrampoline; i++) World.Run(1f / 60f);
        Assert.False(p.inPortalTrampoline);
        // At speed 0 he still ends above 7, placed at the exit. Upward velocity is not checked for
        // this pad.
        Assert.True(p.transform.position.y > 7);
    }

    [Fact]
    public void Triggers_fire_their_events_on_the_player_and_on_the_death_of_their_targets()
    {
        World.StartLevel();
        var watched = World.Enemies()[0];
        GameObject box = null, hidden = null;
        TriggerByTag byTag = null;
        TriggerByDead byDead = null;
        BreakableObj pot = null;
        Engine.Build(() =>
        {
            box = Make.Obj("Box");
            hidden = Scenes.Enemy(new Vector3(-20, 0.2f, 0)).gameObject;
            box.SetActive(false);
            // Both objects start inactive. The trigger's enabledObjList switches them on when it
            // fires.
            hidden.SetActive(false);
            byTag = Scenes.TriggerBox<TriggerByTag>(3);
            byTag.enabledObjList.Add(new ObjWithValue { obj = box });
            byTag.enabledObjList.Add(new ObjWithValue { obj = hidden, value = 0.2f });
            byDead = Make.Obj("TriggerByDead").AddComponent<TriggerByDead>();
            byDead.checkList.Add(watched.gameObject);
            // byDead watches the first enemy and a pot far away at x -30. It fires only when every
            // watched target is dead or broken.
            byDead.checkList_BreakableObj.Add(pot = Scenes.Pot("Pot_1", new Vector3(-30, 0, 0)));
        });
        int tagged = 0, dead = 0;
        byTag.TriggerFunctions.AddListener(() => tagged++);
        byDead.TriggerFunctions.AddListener(() => dead++);
        World.Run(0.5f);

        Frames.Put(World.Player, 3);
        World.Run(0.5f);
        // Entering the trigger box fires its event exactly once and activates both listed objects.
        Assert.Equal(1, tagged);
        Assert.True(box.activeSelf && hidden.activeSelf);

        watched.TakeDamage(1000);
        World.Run(1f);
        // Killing the enemy alone leaves the count at 0. Breaking the pot completes the list, and
        // the event fires once.
        Assert.Equal(0, dead);
        pot.BreakTheObj();
        World.Run(1f);
        Assert.Equal(1, dead);
    }
}
