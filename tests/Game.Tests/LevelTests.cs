// Level set-up and scene changes (next, previous, custom, restart), and what a change hands on.
using FMOD.Studio;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Tags of the managers every level must end up with; EachManagerOnce fails on a missing
    /// manager and on a duplicate alike, since Assert.Single needs exactly one match.
    /// </summary>
    static readonly string[] Managers = { "SoundController", "LevelController", "ObjectPool", "BloodEffectController", "RumbleController", "MainCanvasGlobal", "Language", "SteamManager" };

    /// <summary>Runs the frame that loads the requested scene and the one that starts it.</summary>
    public static void Change()
    {
        // A Scene_ call only requests the change; without both frames the asserts that follow
        // would still see the old scene.
        Engine.RunFrame();
        Engine.RunFrame();
    }

    static void EachManagerOnce()
    {
        foreach (var tag in Managers) Assert.Single(GameObject.FindGameObjectsWithTag(tag));
    }

    [Fact]
    public void A_level_makes_its_missing_managers_plays_its_music_shows_its_number_and_goes_on_to_the_next()
    {
        World.Start();
        World.Load(Scenes.NewGameLevel);
        // One frame after the load lets the level create the managers it lacks before they are
        // counted.
        Engine.RunFrame();
        var scene = World.Scene;

        EachManagerOnce();
        Assert.Equal(MusicType.Bar, scene.soundScript.activeMusicType);
        var music = Make.Get<EventInstance>(scene.soundScript, "musicInstance");
        Assert.True(music.isValid());
        // The shown number follows the build index: "3" here, and "4" once scene 4 is loaded.
        Assert.Equal("3", scene.uiController.txtLvlNo.text);

        scene.Scene_NextLevel();
        Change();

        Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);
        EachManagerOnce();
        // The same EventInstance after the change means the music was carried on, not restarted.
        Assert.Equal(music, Make.Get<EventInstance>(World.Scene.soundScript, "musicInstance"));
        Assert.Equal("4", World.Scene.uiController.txtLvlNo.text);
        Assert.Equal(4, SaveSystem.Load_Level().lvlIndex);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void Previous_custom_and_restart_load_their_scene_once_and_only_a_saving_change_moves_the_save()
    {
        World.StartLevel(5);

        // Prev and Next are both asked before any frame runs; scene 4 (5 − 1) shows only the first
        // request is loaded, and the save stays at −1 because neither saved.
        World.Scene.Scene_PrevLevel();
        World.Scene.Scene_NextLevel();
        Change();
        Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(-1, SaveSystem.Load_Level().lvlIndex);

        // The true argument saves, so lvlIndex becomes 10.
        World.Scene.Scene_ToCustomLevel(10, true);
        Change();
        Assert.Equal(10, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(10, SaveSystem.Load_Level().lvlIndex);

        var left = World.Scene;
        // Two restarts requested back to back still leave scene 10 loaded, with a new scene object
        // in place of the one kept in left.
        left.Scene_RestartLevel();
        left.Scene_RestartLevel();
        Change();
        Engine.RunFrame();
        Assert.Equal(10, SceneManager.GetActiveScene().buildIndex);
        Assert.NotSame(left, World.Scene);

        var music = Make.Get<EventInstance>(World.Scene.soundScript, "musicInstance");
        // With false the level is not saved (it stays 10), while the music instance is already
        // invalid before any frame runs.
        World.Scene.Scene_ToCustomLevel(Scenes.MainMenu, false);
        Assert.False(music.isValid());
        Change();
        Assert.Equal(Scenes.MainMenu, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(10, SaveSystem.Load_Level().lvlIndex);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void A_scene_change_stops_the_level_sound_loops_and_takes_back_what_the_pool_handed_out()
    {
        World.StartLevel();
        var scene = World.Scene;
        var fan = scene.soundScript.Play_Fan_Loop(scene.player);
        var bullet = scene.objectPool.GetObj_Bullet(BulletTypes.Pistol, 2, 0);
        Assert.True(fan.isValid());

        scene.Scene_NextLevel();
        Change();

        Assert.False(fan.isValid());
        // Compared with != null, which a destroyed Unity object fails, so the bullet must outlive
        // the scene change.
        Assert.True(bullet != null);
        Assert.False(bullet.activeSelf);
        var pool = World.Scene.objectPool;
        GameObject handedOut = null;
        // Up to three requests to the new scene's pool; getting the same bullet back shows it was
        // returned to the pool, not left behind.
        for (int i = 0; i < 3 && handedOut != bullet; i++) handedOut = pool.GetObj_Bullet(BulletTypes.Pistol, 0, 0);
        Assert.Same(bullet, handedOut);
    }
}
