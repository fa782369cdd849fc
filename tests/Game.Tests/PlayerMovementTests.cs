using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using static PlayerFrames;

// J6: movement through UserInput's actions: run, turn, jump, land, dodge, crouch, climb, ride a platform.
public class PlayerMovementTests
{
    [Fact]
    public void Runs_turns_jumps_lands_and_dodges()
    {
        var p = Level();
        Assert.True(p.cController.m_Grounded);

        InputSystem.Hold("move", 1f);
        World.Run(0.5f);
        Assert.True(p.transform.position.x > 1f);
        Assert.Equal(PlayerMoveState.Run, p.MoveState_Get());

        InputSystem.Hold("move", -1f);
        World.Run(0.2f);
        Assert.False(p.cController.IsFacingRight());
        InputSystem.Release("move");

        InputSystem.Press("jump");
        Frame();
        Assert.True(p.rBody.velocity.y > 0);
        Assert.False(p.cController.m_Grounded);

        World.Run(0.3f);
        Assert.True(p.transform.position.y > 1f);
        World.Run(1.5f);   // gravity brings him down; the ground check's contact lands him on the floor
        Assert.True(p.cController.m_Grounded);
        Assert.Equal(0f, p.transform.position.y, 2);
        var lands = Make.Get<EffectType_ObjectPoolItem_Dictionary>(World.Scene.objectPool, "dicPool_effects")[EffectType.LandEffect].listObjOnScene;
        Assert.Contains(lands, e => e.activeSelf && e.transform.position.x == p.transform.position.x);

        InputSystem.Press("roll");
        Frame();
        Assert.True(p.dodgeMove);
        Assert.True(p.rBody.velocity.x < 0);
        World.Run(0.5f);
        Assert.False(p.dodgeMove);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void One_double_jump_and_one_air_dodge_until_landing_and_none_during_a_cinematic()
    {
        var p = Level();
        InputSystem.Press("jump");
        Frame();
        p.rBody.velocity = new Vector2(0, -5);
        InputSystem.Press("jump");
        Frame();
        Assert.True(p.rBody.velocity.y > 0);
        p.rBody.velocity = new Vector2(0, -5);
        InputSystem.Press("jump");
        Frame();
        Assert.True(p.rBody.velocity.y < 0);

        p.transform.position = new Vector3(0, 10, 0);   // high enough to stay in the air through the dodge
        InputSystem.Press("roll");
        World.Run(0.5f);
        InputSystem.Press("roll");
        Frame();
        Assert.False(p.dodgeMove);

        FallToFloor(p);
        Assert.False(p.dodgeAirUsed);
        p.EnterCinematic();
        InputSystem.Press("jump");
        InputSystem.Press("roll");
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
        InputSystem.Hold("move", new Vector2(0, -1));
        World.Run(0.1f);
        Assert.True(p.crouch);
        Assert.False(p.collUp.enabled);

        var ceiling = Make.Obj("Ceiling", null, "Wall", Scenes.LayerWall);
        ceiling.transform.position = new Vector3(0, 1.2f, 0);
        ceiling.AddComponent<BoxCollider2D>().size = new Vector2(4, 1);
        InputSystem.Release("move");
        World.Run(0.1f);
        Assert.True(p.crouch);

        Object.Destroy(ceiling);
        World.Run(0.1f);
        Assert.False(p.crouch);
        Assert.True(p.collUp.enabled);
    }

    [Fact]
    public void A_ledge_side_in_reach_in_the_air_hangs_the_player_who_does_not_run_and_a_jump_lets_go()
    {
        var p = Level();
        // a wall to the right of the player, its top at 2: the left side's trigger reaches the player
        var wall = Make.Obj("Wall", null, "Wall", Scenes.LayerWall);
        wall.transform.position = new Vector3(1.5f, 1, 0);
        wall.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
        var sides = Make.Obj("Sides", wall.transform).AddComponent<WallSide>();
        sides.climbPos = new Vector2(-0.4f, 0.5f);
        var left = Make.Obj("LeftSide", sides.transform, "WallSide", Scenes.LayerWall);
        left.transform.position = new Vector3(0.9f, 2, 0);
        left.AddComponent<BoxCollider2D>().isTrigger = true;

        InputSystem.Press("jump");
        Frame();
        p.rBody.velocity = Vector2.zero;
        p.transform.position = new Vector3(0, 1.8f, 0);
        World.Run(0.05f);
        Assert.True(p.climbing);
        Assert.Same(wall, p.climbObj);
        Assert.True(Vector2.Distance(new Vector2(0.5f, 2.5f), p.transform.position) < 0.01f);
        Assert.True(p.cController.IsFacingRight());
        InputSystem.Hold("move", 1f);
        World.Run(0.2f);
        Assert.Equal(PlayerMoveState.NoMovement, p.MoveState_Get());
        InputSystem.Release("move");

        InputSystem.Press("jump");
        Frame();
        Assert.False(p.climbing);
        Assert.True(p.rBody.velocity.y > 0);
    }

    [Fact]
    public void A_glue_surface_on_a_moving_platform_carries_the_player_who_keeps_its_speed_a_while_after_leaving()
    {
        var p = Level();
        var platform = Make.Obj("Platform", null, "Wall", Scenes.LayerWall);
        platform.transform.position = new Vector3(0, -1.2f, 0);
        platform.AddComponent<BoxCollider2D>().size = new Vector2(3, 0.6f);
        platform.AddComponent<MovingObject>().speed = 2;
        var glue = Make.Obj("Glue", platform.transform, "WallGlue", Scenes.LayerWall);
        glue.transform.localPosition = new Vector3(0, 0.6f, 0);
        glue.AddComponent<BoxCollider2D>().isTrigger = true;
        glue.AddComponent<WallGlue>();

        World.Run(1f);
        Assert.Same(platform.transform, p.transform.parent);
        Assert.InRange(p.transform.position.x, 1.8f, 2.2f);
        Assert.Equal(1f, p.camExtraSpeed);

        InputSystem.Press("jump");
        World.Run(0.3f);
        Assert.Null(p.transform.parent);
        float x = p.transform.position.x;
        World.Run(0.1f);
        Assert.True(p.transform.position.x > x);
        World.Run(2f);
        x = p.transform.position.x;
        World.Run(0.2f);
        Assert.Equal(x, p.transform.position.x, 2);
    }
}
