/*
 * Checks the camera's x against the player's x plus or minus camTargetDif.x, leading the side the
 * player faces. It then gives the camera a CamTarget with zoom 2 and returns it to the player, and
 * runs a shake until it ends. The second test puts the player near each end of the level and
 * expects the camera held 8 inside the borders at -50 and 200.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using static PlayerFrames;

// The camera follows the player ahead of its facing, stops at the level's borders, takes a target with its zoom and shakes.
public class CameraTests
{
    [Fact]
    public void The_camera_follows_the_player_ahead_of_its_facing_takes_a_target_zooms_and_shakes()
    {
        var p = Level();
        var cam = World.Scene.camScript;
        foreach (var e in World.Enemies()) e.attackController.canAttack = false;   // no hit to turn the player
        InputSystem.Hold("move", 1f);
        World.Run(1f);
        InputSystem.Release("move");
        World.Run(0.5f);
        Assert.True(p.transform.position.x > 3f);
        // After walking right, the camera leads the player by camTargetDif.x, to one decimal.
        Assert.Equal(p.transform.position.x + cam.camTargetDif.x, cam.transform.position.x, 1);

        // A 0.1 s tap left turns the player, and the camera then leads on the left.
        InputSystem.Hold("move", -1f);
        World.Run(0.1f);
        InputSystem.Release("move");
        World.Run(1f);
        Assert.Equal(p.transform.position.x - cam.camTargetDif.x, cam.transform.position.x, 1);

        var target = Make.Obj("CamTarget");
        target.transform.position = new Vector3(30, 5, 0);
        var camTarget = target.AddComponent<CamTarget>();
        camTarget.zoom = 2;
        camTarget.MakeCamTarget();
        World.Run(2f);
        Assert.Equal(30, cam.transform.position.x, 1);
        // Zoom 2 sets UnitsSize to 10, and the orthographic size follows the screen's aspect: at
        // 1920x1080, 10 * 1080 / 1920 = 5.625.
        Assert.Equal(10, World.Scene.main.UnitsSize, 2);
        Assert.Equal(10 * Screen.height / (float)Screen.width, cam.GetComponent<Camera>().orthographicSize, 2);

        cam.ChangeTarget_ToDefault();
        World.Run(1f);
        Assert.Equal(p.transform.position.x - cam.camTargetDif.x, cam.transform.position.x, 1);

        World.Scene.camShakeScript.ShakeIt(0.3f, 0.2f, Vector2.zero);
        // One frame starts the shake, and the 0.3 s shake is over within the next 0.5 s.
        Frame();
        Assert.True(World.Scene.camShakeScript.shake);
        World.Run(0.5f);
        Assert.False(World.Scene.camShakeScript.shake);
    }

    [Fact]
    public void At_a_border_the_view_stops_half_a_view_inside_the_level()
    {
        var p = Level();
        var cam = World.Scene.camScript;
        p.transform.position = new Vector3(-49, 0, 0);
        World.Run(1f);
        // The left border is -50 and half the view is 8, so the camera stops at -42; at the right
        // border, 200 - 8 = 192.
        Assert.Equal(-50 + 8, cam.transform.position.x, 1);

        p.transform.position = new Vector3(199, 0, 0);
        World.Run(1f);
        Assert.Equal(200 - 8, cam.transform.position.x, 1);
    }
}
