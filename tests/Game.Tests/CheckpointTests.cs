// Checkpoints: the snapshot taken on reach, restored by RestartCheckpoint and after death.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CheckpointTests
{
    /// <summary>
    /// Reads the controller's private listCpTrigger. Index 0 is the level's own trigger, and later
    /// entries are those added here.
    /// </summary>
    static List<CheckpointTrigger> Triggers(CheckpointController controller) => Make.Get<List<CheckpointTrigger>>(controller, "listCpTrigger");
    static CheckpointTrigger Trigger(int index) => Triggers(World.Scene.checkpointController)[index];

    /// <summary>The player walks into a checkpoint: the engine reports the contact, the trigger checks on its next poll.</summary>
    static void Reach(CheckpointTrigger trigger)
    {
        trigger.gameObject.SendMessage("OnTriggerEnter2D", World.Player.coll);
        // The 0.1 s run gives the trigger the poll in which it acts on the contact.
        Engine.Run(0.1f);
    }

    [Fact]
    public void The_reached_checkpoint_comes_back_after_RestartCheckpoint_and_after_death()
    {
        World.StartLevel();
        // The 40 coins gained before the checkpoint are what its snapshot holds.
        World.Scene.coinController.Coin_Increase(40);
        Reach(Trigger(0));
        Assert.True(Trigger(0).checkpointActive);

        // The 7 coins and the move after the snapshot must both be undone by the restart.
        World.Scene.coinController.Coin_Increase(7);
        World.Player.transform.position = new Vector3(5, 0, 0);
        World.Scene.Scene_RestartCheckpoint();
        Engine.Run(0.1f);

        Assert.Equal(Scenes.NewGameLevel, SceneManager.GetActiveScene().buildIndex);
        Assert.True(World.Scene.loadedFromCheckpoint);
        // The level reloads at the checkpoint's player position, x = 22, with 40 coins in both the
        // count and the HUD, and the reached trigger is now inactive.
        Assert.Equal(22f, World.Player.transform.position.x);
        Assert.Equal(40, World.Scene.coinController.Coin_Get());
        Assert.Equal("40", Make.Get<UnityEngine.UI.Text>(World.Scene.uiController.coinParent, "txtCoin").text);
        Assert.False(Trigger(0).gameObject.activeSelf);

        // Keeps the restored scene so that the death restore can be shown to build a new scene
        // instance.
        var restored = World.Scene;
        World.Player.transform.position = new Vector3(30, 0, 0);
        World.Scene.coinController.Coin_Increase(7);
        World.Player.Damage(10000, DamageType.Melee);
        // Lethal damage and 5 s bring back the same snapshot: x = 22 and 40 coins, with the later
        // 7 gone.
        Engine.Run(5f);

        Assert.NotSame(restored, World.Scene);
        Assert.Equal(22f, World.Player.transform.position.x);
        Assert.Equal(40, World.Scene.coinController.Coin_Get());
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void A_reached_unordered_checkpoint_is_replayed_after_every_restore()
    {
        World.Start();
        // the level with the host's checkpoint in order, and an unordered one before it that hands over a keycard
        SceneManager.Register(Scenes.NewGameLevel, "Level3", () =>
        {
            Scenes.BuildLevel();
            var cpc = Object.FindObjectOfType<CheckpointController>();
            // Makes the level's own trigger ordered.
            Triggers(cpc)[0].inOrder = true;
            // Adds an unordered trigger at x = 18, with its own player position, that hands over
            // the White keycard, as list index 1.
            var go = Make.Obj("CheckpointTrigger_Keycard", cpc.transform);
            go.transform.position = new Vector3(18, 0, 0);
            go.AddComponent<BoxCollider2D>().isTrigger = true;
            var u = go.AddComponent<CheckpointTrigger>();
            Make.Set(u, "playerPos", Scenes.Marker("PlayerPos", go.transform, new Vector2(18, 0)).transform);
            Make.AddTo(u, "listKeycards", KeycardType.White);
            Make.AddTo(cpc, "listCpTrigger", u);
        });
        World.Load(Scenes.Splash);
        World.Load(Scenes.NewGameLevel);
        Engine.RunFrame();

        // The unordered trigger is reached first, then the ordered one.
        Reach(Trigger(1));
        Reach(Trigger(0));
        World.Scene.Scene_RestartCheckpoint();
        Engine.Run(0.1f);
        // After the restore the keycard is held and the unordered trigger stays off.
        Assert.True(World.Player.keycardPocket.KeycardsMatched(KeycardType.White));
        Assert.False(Trigger(1).gameObject.activeSelf);

        // A second restore gives the same result, so the unordered trigger's effect is replayed
        // each time and not only once.
        World.Scene.Scene_RestartCheckpoint();
        Engine.Run(0.1f);
        Assert.True(World.Player.keycardPocket.KeycardsMatched(KeycardType.White));
        Assert.False(Trigger(1).gameObject.activeSelf);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void A_restore_passes_over_the_entries_of_objects_broken_in_the_scene()
    {
        World.StartLevel();
        var scene = World.Scene;
        // Builds a parent object with a Body child that carries a collider and a BreakableObj set
        // to drop no mandatory coin.
        BreakableObj Crate(string name)
        {
            var parent = Make.Obj(name);
            var body = Make.Obj("Body", parent.transform);
            body.AddComponent<BoxCollider2D>();
            var b = body.AddComponent<BreakableObj>();
            Make.Set(b, "mandatoryCoinDrop", YesNo.No);
            return b;
        }
        var broken = Crate("CrateBroken");
        var standing = Crate("CrateStanding");

        // Breaking one crate before the checkpoint leaves a null entry in the scene's breakable
        // list.
        broken.BreakTheObj();
        Reach(Trigger(0));
        Assert.Contains(null, scene.listBreakableObjsInScene);

        // a reload restores into a fresh list; the same scene's list holds the null entry the break left
        scene.checkpointController.SetCheckpointDataToScene(scene.checkpointController.GetDynamicData());

        // The restore passes over the null entry: the standing crate stays breakable, the broken
        // one stays broken and no exception is logged.
        Assert.True(standing.breakable);
        Assert.False(broken.breakable);
        Assert.Empty(Engine.exceptions);
    }
}
