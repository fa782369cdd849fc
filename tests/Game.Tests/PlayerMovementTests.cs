/*
 * Drives the player through pressed and held input actions in a started level, then checks his
 * motion state after a set amount of simulated time. Each test gets its player from Level() and
 * steps with Frame() or World.Run. Level() and Frame() come from the statically imported
 * PlayerFrames. State is read from the player's fields and from his character controller. Pieces
 * such as walls, ledges and platforms are placed close to the player's start near the origin, so
 * the test distances assume that start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using static PlayerFrames;

// Movement through UserInput's actions: run, turn, jump, land, dodge, crouch, climb, ride a platform.
public class PlayerMovementTests
{
    [Fact]
    public void Runs_turns_jumps_lands_and_dodges()
    {
        var p = Level();
        Assert.True(p.cController.m_Grounded);

        InputSystem.Hold("move", 1f);
        World.Run(0.5f);
        // Holding right for 0.5 s must carry him past x 1 with the Run move state.
        Assert.True(p.transform.position.x > 1f);
        Assert.Equal(PlayerMoveState.Run, p.MoveState_Get());

        InputSystem.Hold("move", -1f);
        World.Run(0.2f);
        Assert.False(p.cController.IsFacingRight());
        InputSystem.Release("move");

        InputSystem.Press("jump");
        // A single frame after the jump press he has upward velocity and is no longer grounded.
        Frame();
        Assert.True(p.rBody.velocity.y > 0);
        Assert.False(p.cController.m_Grounded);

        World.Run(0.3f);
        Assert.True(p.transform.position.y > 1f);
        World.Run(1.5f);   // gravity brings him down; the ground check's contact lands him on the floor
        Assert.True(p.cController.m_Grounded);
        Assert.Equal(0f, p.transform.position.y, 2);
        // The pool's private effect dictionary is read by name. The landing must leave an active
        // LandEffect at his exact x.
        var lands = Make.Get<EffectType_ObjectPoolItem_Dictionary>(World.Scene.objectPool, "dicPool_effects")[EffectType.LandEffect].listObjOnScene;
        Assert.Contains(lands, e => e.activeSelf && e.transform.position.x == p.transform.position.x);

        InputSystem.Press("roll");
        // He still faces left from the earlier turn, so the dodge moves him left.
        Frame();
        Assert.True(p.dodgeMove);
        Assert.True(p.rBody.velocity.x < 0);
        World.Run(0.5f);
        Assert.False(p.dodgeMove);
        // The engine recorded no exceptions over the whole sequence.
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void One_double_jump_and_one_air_dodge_until_landing_and_none_during_a_cinematic()
    {
        var p = Level();
        InputSystem.Press("jump");
        Frame();
        // Falling velocity is forced first, so a granted second jump shows as upward velocity.
        p.rBody.velocity = new Vector2(0, -5);
        InputSystem.Press("jump");
        Frame();
        Assert.True(p.rBody.velocity.y > 0);
        p.rBody.velocity = new Vector2(0, -5);
        InputSystem.Press("jump");
        Frame();
        // A third jump is refused, and he keeps falling.
        Assert.True(p.rBody.velocity.y < 0);

        p.transform.position = new Vector3(0, 10, 0);   // high enough to stay in the air through the dodge
        InputSystem.Press("roll");
        World.Run(0.5f);
        InputSystem.Press("roll");
        Frame();
        // After one air dodge, a second dodge during the same time in the air does not start.
        Assert.False(p.dodgeMove);

        FallToFloor(p);
        // Landing through FallToFloor clears dodgeAirUsed.
        Assert.False(p.dodgeAirUsed);
        p.EnterCinematic();
        InputSystem.Press("jump");
        InputSystem.Press("roll");
        // During a cinematic both jump and roll are ignored. After EndCinematic the jump works
        // again.
        Frame();
        Assert.True(p.cController.m_Grounded);
        Assert.False(p.dodgeMove);
        p.EndCinematic();
        InputSystem.Press("jump");
        Frame();
        Assert.False(p.cController.m_Grounded);
    }

    [Fact]
    public void Down_crouches_without_the_upper_collider_and_a_low_ceiling_keeps_the_player_down()
    {
        var p = Level();
        // a wall at his side that he leaves crouched is no obstacle any more
        var wall = Make.Obj("Wall", null, "Wall", Scenes.LayerWall);
        // The wall sits 0.6 to his right, 0.4 wide and 2 tall, so it touches his side and counts
        // as an obstacle.
        wall.transform.position = new Vector3(0.6f, 0, 0);
        wall.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 2);
        World.Run(0.1f);
        Assert.True(p.pSide.IsRunningToObstacle());
        InputSystem.Hold("move", new Vector2(0, -1));
        World.Run(0.1f);
        // Holding down crouches him and disables collUp.
        Assert.True(p.crouch);
        Assert.False(p.collUp.enabled);
        wall.transform.position = new Vector3(10, 0, 0);
        World.Run(0.1f);
        Assert.False(p.pSide.IsRunningToObstacle());

        var ceiling = Make.Obj("Ceiling", null, "Wall", Scenes.LayerWall);
        // The ceiling is centred at 1.2 and 1 tall, so its underside is at 0.7. With it there,
        // releasing down still leaves him crouched.
        ceiling.transform.position = new Vector3(0, 1.2f, 0);
        ceiling.AddComponent<BoxCollider2D>().size = new Vector2(4, 1);
        InputSystem.Release("move");
        World.Run(0.1f);
        Assert.True(p.crouch);

        Object.Destroy(ceiling);
        World.Run(0.1f);
        // Once the ceiling is destroyed he stands up, and collUp is enabled again.
        Assert.False(p.crouch);
        Assert.True(p.collUp.enabled);
    }

    [Fact]
    public void A_jump_next_to_a_ledge_climbs_it_without_running_and_the_climbs_end_leaves_him_standing_on_it()
    {
        var p = Level();
        WallSide ledge = null;
        Engine.Build(() => ledge = Scenes.Ledge(new Vector3(1.3f, 0.4f, 0), new Vector2(2, 3)));   // its face at the player's side, its top at 1.9

        InputSystem.Press("jump");
        World.Run(0.2f);
        Assert.True(p.climbing);
        // The climb target recorded is the ledge's parent object, not the ledge itself.
        Assert.Same(ledge.transform.parent.gameObject, p.climbObj);
        InputSystem.Hold("move", 1f);
        World.Run(0.1f);
        // Horizontal input during the climb gives NoMovement, so the climb cannot be run out of.
        Assert.Equal(PlayerMoveState.NoMovement, p.MoveState_Get());
        InputSystem.Release("move");

        World.Run(0.5f);   // the climb clip's EndClimb
        Assert.False(p.climbing);
        Assert.True(p.cController.m_Grounded);
        // After the climb he must stand within 0.01 of (0.8, 3).
        Assert.True(Vector2.Distance(new Vector2(0.8f, 3f), p.transform.position) < 0.01f);
    }

    [Fact]
    public void A_jump_beside_a_platforms_side_lands_only_on_the_floor()
    {
        var p = Level();
        Engine.Build(() => Scenes.Platform(new Vector3(1.35f, 1, 0), 0, Vector2.zero));   // its side just right of the body
        var landings = new List<float>();
        // Each OnLandEvent records his y. A single landing near 0 shows that he never landed on
        // the platform beside him.
        p.cController.OnLandEvent.AddListener(() => landings.Add(p.transform.position.y));

        InputSystem.Press("jump");
        World.Run(2f);
        Assert.InRange(Assert.Single(landings), -0.1f, 0.1f);
    }

    [Fact]
    public void A_moving_platforms_glue_carries_the_player_who_keeps_its_speed_a_while_after_leaving()
    {
        var p = Level();
        MovingObject platform = null;
        Engine.Build(() => platform = Scenes.Platform(new Vector3(0, -0.85f, 0), 2, Vector2.zero));   // under his feet

        World.Run(1f);
        Assert.Same(platform.transform, p.transform.parent);
        // One second at speed 2 carries him from 0 to about 2 while he is parented to the
        // platform.
        Assert.InRange(p.transform.position.x, 1.8f, 2.2f);
        Assert.Equal(1f, p.camExtraSpeed);

        InputSystem.Press("jump");
        World.Run(0.3f);
        // The jump unparents him, yet his x keeps growing because the platform's speed carries
        // over.
        Assert.Null(p.transform.parent);
        float x = p.transform.position.x;
        World.Run(0.1f);
        Assert.True(p.transform.position.x > x);
        World.Run(2f);
        x = p.transform.position.x;
        World.Run(0.2f);
        // About 2 s later that carried speed has worn off: x matches to 2 decimals across 0.2 s.
        Assert.Equal(x, p.transform.position.x, 2);
    }

    [Fact]
    public void A_platform_landed_on_again_during_its_dip_comes_back_to_its_height()
    {
        Level();
        MovingObject platform = null;
        Engine.Build(() =>
        {
            platform = Scenes.Platform(new Vector3(0, -0.85f, 0), 0, Vector2.zero);   // under his feet
            platform.playerInitialStep_FrameCount = 60;   // a dip of 0.6 down and up, 1.2 s each way
            platform.playerInitialStep_MovementSpeed = 0.5f;
        });
        World.Run(1f);
        // He is launched from the platform while it dips, then lands again as it rises.
        InputSystem.Press("jump");   // he lands again while it is on its way back up
        World.Run(4f);
        // After 4 s the platform is back at -0.85 to 3 decimals, so the second landing did not
        // leave it lower.
        Assert.Equal(-0.85f, platform.transform.position.y, 3);
    }
}
