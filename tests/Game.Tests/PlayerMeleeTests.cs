/*
 * Places the player beside the first enemy, presses the melee, hammer and jump actions, and runs
 * time so the swing clips' events can hit. Drops in the enemy's health show which swings landed:
 * 10 for a punch and 30 for a hammer swing or smash. NextToEnemy turns off the enemy's attacks, so
 * only the player's hits change its health.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using static PlayerFrames;

// Melee and hammer swings through the clips' MeleeActive/MeleeEnd events: enemies in reach are hit, the chain counts.
public class PlayerMeleeTests
{
    /// <summary>
    /// Puts the player distance units left of the first enemy, 1.2 by default, and runs one Frame
    /// so contacts settle before the test presses anything.
    /// </summary>
    static (Player, Enemy) NextToEnemy(float distance = 1.2f)
    {
        var p = Level();
        var e = FirstEnemy();
        p.transform.position = e.transform.position - new Vector3(distance, 0, 0);
        e.attackController.canAttack = false;   // its swings would hit back
        Frame();
        return (p, e);
    }

    [Fact]
    public void Punches_hit_the_enemy_in_reach_and_count_up_the_chain_and_the_combo()
    {
        var (p, e) = NextToEnemy();
        var combo = Make.Get<UnityEngine.UI.Slider>(World.Scene.uiController.comboHolder, "sliderCombo");

        // Each press plus 0.4 s lets one punch clip play its events, taking the enemy from 100 to
        // 90, then to 80 with the second punch, melee2.
        InputSystem.Press("melee");
        World.Run(0.4f);
        Assert.Equal(90, e.health);
        Assert.Equal(1, p.meleeComboCount);
        // Keeps the combo slider's fill so the second punch can be shown to raise it.
        float fill = combo.value;
        Assert.True(fill > 0);

        InputSystem.Press("melee");
        World.Run(0.4f);
        Assert.Equal("melee2", p.meleeLastAttackType);
        Assert.Equal(80, e.health);
        Assert.Equal(2, p.meleeComboCount);
        Assert.True(combo.value > fill);

        // the window closes: the chain starts again
        World.Run(0.5f);
        Assert.Equal(0, p.meleeComboCount);
        // Engine.exceptions collects errors raised during the frames, so an empty list means none
        // came up.
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void The_hammer_swings_only_when_owned_and_finishes_a_punch_with_the_owned_combo()
    {
        var (p, e) = NextToEnemy();
        // Without the hammer owned, the press starts no melee attack and the enemy keeps all 100.
        InputSystem.Press("hammer");
        World.Run(0.5f);
        Assert.False(p.meleeAttack);
        Assert.Equal(100, e.health);

        p.GivePlayerHammer();
        p.GivePlayerHammer_Combo();
        InputSystem.Press("melee");
        World.Run(0.4f);
        // A hammer press right after a punch becomes melee_stick, the finisher that becomes
        // available once GivePlayerHammer_Combo has been called.
        InputSystem.Press("hammer");
        Assert.Equal("melee_stick", p.meleeAttackType);

        World.Run(0.5f);
        // Once the chain has lapsed, a hammer press is a plain hammer swing.
        InputSystem.Press("hammer");
        Frame();
        Assert.Equal("hammer", p.meleeAttackType);
        World.Run(0.5f);
        // The punch and the finisher at 10 each, plus the hammer's 30, leave 50.
        Assert.Equal(100 - 10 - 10 - 30, e.health);
    }

    [Fact]
    public void An_air_punch_hangs_the_player_once_until_landing()
    {
        var p = Level();
        InputSystem.Press("jump");
        Frame();
        p.transform.position = new Vector3(0, 8, 0);   // high enough for both punches before landing
        InputSystem.Press("melee");
        World.Run(0.2f);
        Assert.Equal("melee_jump", p.meleeAttackType);
        Assert.InRange(p.rBody.velocity.y, -3f, 0f);   // the rise stopped by the hang, then falling
        World.Run(0.3f);

        // The second punch in the same air time gets no hang: starting from -3, the fall only
        // speeds up.
        p.rBody.velocity = new Vector2(0, -3);
        InputSystem.Press("melee");
        World.Run(0.2f);
        Assert.True(p.rBody.velocity.y < -3);
        World.Run(0.3f);

        // Landing resets meleeAirUsed, so the hang happens once per air time.
        FallToFloor(p);
        Assert.False(p.meleeAirUsed);
    }

    [Fact]
    public void A_hammer_smash_hangs_then_comes_down_and_hits_on_landing()
    {
        var (p, e) = NextToEnemy(1.5f);
        p.GivePlayerHammer();
        InputSystem.Press("jump");
        Frame();
        InputSystem.Press("hammer");
        Frame();
        // A hammer press in the air starts a smash, and 0.1 s later the player hangs with zero
        // velocity.
        Assert.True(p.hammerSmash);
        World.Run(0.1f);
        Assert.Equal(Vector2.zero, p.rBody.velocity);

        // the smash clip's event ends the flight; the fall lands it, the landing clip ends it
        World.Run(1f);
        Assert.False(p.hammerSmash);
        // The landing hit takes 30 of 100, leaving 70. The melee flag and the melee hitbox object
        // are both off again.
        Assert.Equal(70, e.health);
        Assert.False(p.meleeAttack || p.meleeScript.gameObject.activeSelf);
        Assert.Empty(Engine.exceptions);
    }
}
