// Pickups, chests, keycards (on the HUD, opening the panel that needs them), passcode pieces and the passcode screen.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

public class PickupTests
{
    /// <summary>The player stands at the pickup and presses interact.</summary>
    static void TakeAt(Vector3 pos)
    {
        // Only x moves; y is kept and z set to 0, and three frames pass before interact so the
        // pickup sees the player in reach.
        World.Player.transform.position = new Vector3(pos.x, World.Player.transform.position.y, 0);
        World.Run(3 / 60f);
        InputSystem.Press("interact");
        World.Run(2 / 60f);
    }

    [Fact]
    public void The_player_takes_the_pickup_in_reach_and_it_goes_back_to_the_pool()
    {
        World.StartLevel();
        Engine.Run(0.5f);
        World.Player.Damage(50, DamageType.Melee);
        float hurt = World.Player.health;
        var pickup = GameObject.Find("Pickup_Health");

        TakeAt(pickup.transform.position);

        // The 50 damage leaves room, so the full 25 of the pickup is added.
        Assert.Equal(hurt + 25, World.Player.health);
        Assert.False(pickup.activeSelf);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void A_chest_gives_its_reward_once_saves_it_and_stays_open_after_a_reload()
    {
        World.StartLevel();
        Engine.Run(0.5f);
        var chest = GameObject.Find("Chest");

        TakeAt(chest.transform.position);
        // A second take on the same chest must give nothing: the count stays 1.
        TakeAt(chest.transform.position);
        Engine.Run(1.5f);

        Assert.Equal(1, SaveSystem.Load_Upgrade().healthPieceCount);
        Assert.True(SaveSystem.Load_Upgrade().HasChestOpened(ChestLevelType.Lvl_Metro));
        Assert.True(Make.Get<GameObject>(World.Scene.uiController.itemPopup, "uiHolder").activeSelf);

        // After the restart the chest's pickup child stays off and the count is unchanged, so the
        // open state came from the save.
        World.Scene.Scene_RestartLevel();
        Engine.Run(0.1f);
        Assert.False(GameObject.Find("Chest").transform.Find("ChestPickup").gameObject.activeSelf);
        Assert.Equal(1, SaveSystem.Load_Upgrade().healthPieceCount);
    }

    [Fact]
    public void A_chest_piece_that_completes_a_health_set_shows_the_popup_until_confirm()
    {
        World.StartLevel();
        SaveSystem.BuyUpgrade(UpgradeItemType.Health_Piece);
        // Two pieces owned before the chest gives a third; the popup must then stay up through 4 s
        // until confirm closes it.
        SaveSystem.BuyUpgrade(UpgradeItemType.Health_Piece);
        Engine.Run(0.5f);
        var holder = Make.Get<GameObject>(World.Scene.uiController.itemPopup, "uiHolder");
        TakeAt(GameObject.Find("Chest").transform.position);
        TakeAt(GameObject.Find("Chest").transform.position);
        Engine.Run(4f);
        Assert.True(holder.activeSelf);

        InputSystem.Press("menu.confirm");
        World.Run(0.2f);
        Assert.False(holder.activeSelf);
        Assert.Empty(Engine.exceptions);
    }

    /// <summary>A keycard panel at x -3 with its interact pickup (hidden until the cards match), laid out as a scene load does.</summary>
    static InteractablePanel Panel(UnityAction onInteract)
    {
        InteractablePanel panel = null;
        Engine.Build(() =>
        {
            var go = Make.Obj("Panel");
            go.transform.position = new Vector3(-3, 0, 0);
            // The interact pickup sits under the panel and starts hidden; taking it calls
            // panel.Interact, which raises event_Interact.
            var pickup = Scenes.Pickup(Make.Obj("PanelPickup", go.transform), PickupTypes.Interact);
            pickup.parentObj.SetActive(false);
            panel = go.AddComponent<InteractablePanel>();
            panel.listRequiredKeycards.AddRange(new[] { KeycardType.White, KeycardType.Red });
            // Two HUD images, one per required card, White then Red.
            for (int i = 0; i < 2; i++) Make.AddTo(panel, "listImgKeycards", Make.Image(go.transform, "Keycard" + i, false));
            Make.Set(panel, "anim", go.AddComponent<Animator>());
            Make.Set(panel, "pickupObj", pickup.parentObj);
            Make.Get<UnityEvent>(panel, "event_Interact").AddListener(onInteract);
            Make.Get<UnityEvent>(pickup, "OnTakeFunctions").AddListener(panel.Interact);
        });
        return panel;
    }

    [Fact]
    public void Keycards_dropped_by_an_enemy_show_on_the_HUD_and_open_the_panel_that_needs_both()
    {
        World.StartLevel();
        Engine.Run(0.5f);
        var scene = World.Scene;

        // a panel needing both cards; the player's pocket rechecks it (set in the level, as the editor would)
        bool opened = false;
        var panel = Panel(() => opened = true);
        var panelPickup = Make.Get<GameObject>(panel, "pickupObj");
        // Registered on the player's pocket so each card taken rechecks this panel.
        Make.AddTo(World.Player.keycardPocket, "listInteractablePanelToCheck", panel);
        Program.Frame();

        var hud = Make.Get<List<Image>>(scene.uiController.keycards, "listImgKeycards");
        Assert.Equal("KeycardEmpty", hud[0].sprite.name);

        // the enemy carries the white card and drops it when it dies
        var enemy = Object.FindObjectOfType<Enemy>();
        // The enemy is given a pocket holding the white card; the damage and a ranged hit kill it
        // so it drops the card.
        enemy.keycardPocket = enemy.gameObject.AddComponent<Keycard_Pocket>();
        enemy.keycardPocket.TakeKeycard(KeycardType.White);
        enemy.TakeDamage(1000);
        enemy.PlayerHit(-1, 1000, Vector2.one, AttackType.Ranged);
        Program.Frame();
        var dropped = System.Array.Find(Object.FindObjectsOfType<Pickup>(), p => p.pickupType == PickupTypes.Keycard);
        Assert.Equal(KeycardType.White, dropped.keycardType);

        TakeAt(dropped.transform.position);
        Assert.True(World.Player.keycardPocket.KeycardsMatched(KeycardType.White));
        Assert.Same(scene.uiController.GetKeycardSprite(KeycardType.White), hud[0].sprite);
        Assert.Equal("KeycardEmpty", hud[1].sprite.name);
        // Only White is held, so the panel's pickup stays hidden.
        Assert.False(panelPickup.activeSelf);

        World.Player.keycardPocket.TakeKeycard(KeycardType.Red);
        Assert.Same(scene.uiController.GetKeycardSprite(KeycardType.Red), hud[1].sprite);
        // Red completes the pair and the pickup appears without any interact.
        Assert.True(panelPickup.activeSelf);

        TakeAt(panel.transform.position);
        Assert.True(opened);
        // Opening the panel uses the cards up and hides the keycard HUD.
        Assert.False(World.Player.keycardPocket.KeycardsMatched(KeycardType.White));
        Assert.False(scene.uiController.keycards.gameObject.activeSelf);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void Passcode_pieces_show_on_the_HUD_and_the_screen_opens_for_the_right_letters_only()
    {
        World.StartLevel();
        var pocket = Make.Obj("PasscodePocket").AddComponent<Passcode_Pocket>();
        // Two pieces shown out of the four images: the first two are active.
        pocket.UpdatePockect(2);
        var pieces = Make.Get<List<Image>>(World.Scene.uiController.passcodePieces, "listImgPasscodePieces");
        Assert.Equal(new[] { true, true, false, false }, pieces.ConvertAll(p => p.gameObject.activeSelf));

        var screen = Make.Obj("PasscodeScreen").AddComponent<SkyscrapperPasscodeScreen>();
        for (int i = 0; i < 3; i++)
        {
            var space = Make.Obj("Space" + i, screen.transform).AddComponent<SpriteRenderer>();
            space.gameObject.SetActive(false);
            Make.AddTo(screen, "listPuzzleSpaces", space);
        }
        SpriteRenderer Letter(string name) => Make.Obj(name, screen.transform).AddComponent<SpriteRenderer>();
        // Three spaces to fill and four letters, one of them not in the code.
        var letters = new[] { Letter("Letter_00"), Letter("Letter_01"), Letter("Letter_02"), Letter("Letter_07") };
        int opened = 0;
        Make.Get<UnityEvent>(screen, "event_Correct").AddListener(() => opened++);

        // the letter buttons of the scene type through their events
        foreach (var i in new[] { 3, 1, 2, 0 }) screen.Screen_TypeLetter(letters[i]);
        Assert.Equal(0, opened);

        screen.Screen_Reset();
        foreach (var i in new[] { 0, 1, 2 }) screen.Screen_TypeLetter(letters[i]);
        // After a reset, letters 0, 1 and 2 in order raise it once.
        Assert.Equal(1, opened);
    }
}
