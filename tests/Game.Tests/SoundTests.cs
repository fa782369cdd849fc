// Sound and music: the music of each scene, volumes from the audio settings, pause, ambience.
using System.Collections.Generic;
using System.Reflection;
using FMOD.Studio;
using UnityEngine;
using Xunit;

public class SoundTests
{
    /// <summary>What the sound stand-in keeps for an event instance (its volume, whether it is paused).</summary>
    static T Kept<T>(EventInstance e, string field)
    {
        object handle = typeof(EventInstance).GetField("handle", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(e);
        object state = typeof(EventInstance).Assembly.GetType("FMOD.Studio.EventTable").GetMethod("Get", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new[] { handle });
        return (T)state.GetType().GetField(field).GetValue(state);
    }

    static EventInstance Music(SoundController sound) => Make.Get<EventInstance>(sound, "musicInstance");

    [Fact]
    public void The_level_music_plays_at_the_set_volumes_a_pause_holds_the_effects_and_the_menu_music_replaces_it()
    {
        World.Start();
        SaveSystem.Save_Settings_Audio(AudioType.Master, 0.8f);
        SaveSystem.Save_Settings_Audio(AudioType.Music, 0.5f);
        World.Load(Scenes.Splash);
        World.Load(Scenes.NewGameLevel);
        Engine.RunFrame();
        var scene = World.Scene;
        var music = Music(scene.soundScript);
        var fan = scene.soundScript.Play_Fan_Loop(scene.player);

        Assert.Equal("event:/Music/Bar", Kept<string>(music, "path"));
        Assert.Equal(0.375f * 0.8f * 0.5f, Kept<float>(music, "volume"), 4);
        Assert.Equal(0.375f * 0.8f, Kept<float>(fan, "volume"), 4);

        // the pause menu, as a controller unplugged opens it
        scene.uiController.Pause_Set(true);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Kept<bool>(fan, "paused"));
        Assert.Equal(0.375f * 0.8f * 0.5f * 0.25f, Kept<float>(music, "volume"), 4);
        Engine.Run(0.2f);
        scene.uiController.Pause_Set(false);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Kept<bool>(fan, "paused"));
        Assert.Equal(0.375f * 0.8f * 0.5f, Kept<float>(music, "volume"), 4);

        // quit to the main menu from the pause menu: the menu music is no longer turned down
        scene.uiController.Pause_Set(true);
        Object.FindObjectOfType<UIPauseMenu>().Btn_QuitToMainMenu();
        LevelTests.Change();
        Assert.False(music.isValid());
        var menuMusic = Music(Object.FindObjectOfType<SoundController>());
        Assert.Equal("event:/Music/Track1", Kept<string>(menuMusic, "path"));
        Assert.True(Kept<bool>(menuMusic, "playing"));
        Assert.Equal(0.375f * 0.8f * 0.5f, Kept<float>(menuMusic, "volume"), 4);
    }

    [Fact]
    public void An_ambience_that_ended_starts_again_and_a_placed_sound_without_a_scene_is_only_logged()
    {
        World.StartLevel();
        var sound = World.Scene.soundScript;
        var ambience = Make.Get<Dictionary<AmbientType, EventInstance>>(sound, "dicAmbientInstance");
        var rain = new List<AmbientType> { AmbientType.Rain };

        // an ambience event that ends by itself leaves a handle that is no longer valid
        sound.PlayAmbientSounds(rain);
        ambience[AmbientType.Rain].stop(STOP_MODE.ALLOWFADEOUT);
        sound.PlayAmbientSounds(new List<AmbientType>());
        sound.PlayAmbientSounds(rain);
        Assert.True(ambience[AmbientType.Rain].isValid());

        ambience[AmbientType.Rain].stop(STOP_MODE.ALLOWFADEOUT);
        sound.Restart();
        sound.PlayAmbientSounds(rain);
        Assert.True(ambience[AmbientType.Rain].isValid());

        // a fresh run's splash: no scene controller yet
        World.Start();
        typeof(SceneController).GetProperty("Instance").SetValue(null, null);
        World.Load(Scenes.Splash);
        Object.FindObjectOfType<SoundController>().Play_Explode(Vector3.zero);
    }
}
