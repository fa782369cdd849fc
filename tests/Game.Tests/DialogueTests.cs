// Dialogue cinematics and choices, from a trigger's contact or the scene's start to the end.
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class DialogueTests
{
    /// <summary>
    /// Builds a trigger for the named dialogue whose first two choices carry the given currencies,
    /// at the origin. The tests send its contact by message, so the position only places it.
    /// </summary>
    static CinematicTrigger Trigger(string dialogue, CurrencyType choice1, CurrencyType choice2) => Scenes.CinematicTrigger(dialogue, Vector3.zero, choice1, choice2);

    /// <summary>
    /// Every expected text below is English, so each test selects "en" once the level has started.
    /// </summary>
    static void English() => World.Find<Language>("Language").SelectLanguage("en");
    /// <summary>
    /// The dialogue shows its current line in the text box of the player's hologram phone, so this
    /// is where each line is read.
    /// </summary>
    static string PhoneLine() => World.Player.hologramPhone.dialogueParent.dialogueBoxText.text;
    /// <summary>
    /// Button texts in button order. Index 1 is the choice reached by one "menu.down" press from
    /// the first.
    /// </summary>
    static string[] Choices() => World.Scene.uiController.dialogueBoxButtonsScript.DialogueButtonsScript.Select(b => b.txtItem.text).ToArray();

    // Enters the trigger, waits for the line and the choices, picks the choice below the first one
    // and waits for the answer.
    static void EnterAndPickSecondChoice(CinematicTrigger trigger)
    {
        trigger.gameObject.SendMessage("OnTriggerEnter2D", World.Player.coll);
        Engine.Run(1f);
        InputSystem.Press("menu.down");
        InputSystem.Press("menu.confirm");
        Engine.Run(2f);
    }

    [Fact]
    public void A_trigger_plays_its_dialogue_line_by_line_rewards_the_picked_choice_and_gives_controls_back()
    {
        World.StartLevel();
        English();
        var cinematic = World.Scene.cinematicController;
        var coins = World.Scene.coinController;

        // The first two buttons carry EmotionPositive and EmotionNegative. The third, "Say
        // nothing.", has no currency.
        Trigger("Lvl_Stranger", CurrencyType.EmotionPositive, CurrencyType.EmotionNegative).gameObject.SendMessage("OnTriggerEnter2D", World.Player.coll);
        Engine.Run(1f);
        Assert.True(cinematic.inCinematic);
        Assert.False(World.Player.controlEnabled);
        // While the cinematic holds control, a jump press is expected to register nothing. The
        // same press after the end must register.
        Assert.Equal(0, InputSystem.Press("jump"));
        Assert.Equal("A stranger asks for help.", PhoneLine());
        Assert.Equal(new[] { "Help him.", "Walk away.", "Say nothing." }, Choices());

        // Down then confirm picks "Walk away.", the second choice. The reward is one
        // EmotionNegative from choice2 and nothing from choice1.
        InputSystem.Press("menu.down");
        InputSystem.Press("menu.confirm");
        Engine.Run(2f);
        Assert.Equal(1, coins.EmotionNegative_Get());
        Assert.Equal(0, coins.EmotionPositive_Get());
        Assert.Equal("Harsh, but fair.", PhoneLine());
        // The answer line is still part of the cinematic. Only the confirm after it ends the
        // cinematic.
        Assert.True(cinematic.inCinematic);

        InputSystem.Press("menu.confirm");
        Engine.Run(0.5f);
        Assert.False(cinematic.inCinematic);
        Assert.True(World.Player.controlEnabled);
        Assert.NotEqual(0, InputSystem.Press("jump"));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void Walking_into_the_levels_dialogue_shows_its_choices_the_emotion_ones_in_colour()
    {
        World.StartLevel();
        English();
        // No trigger is built. Holding move from x 17 carries the player into the level's own
        // dialogue trigger.
        World.Player.transform.position = new Vector3(17, 0, 0);
        InputSystem.Hold("move", 1f);
        World.Run(1.5f);
        Assert.True(World.Scene.cinematicController.inCinematic);
        var buttons = World.Scene.uiController.dialogueBoxButtonsScript.DialogueButtonsScript;
        Assert.Equal(new[] { "Help him.", "Walk away.", "Say nothing." }, Choices());
        // Only the first two buttons carry emotion currencies, so only they are checked for the
        // emotion colour. The first must also be fully opaque.
        Assert.All(buttons.Take(2), b => Assert.Equal(b.clrEmotion, b.txtItem.color));
        Assert.Equal(1f, buttons[0].txtItem.color.a);
    }

    [Fact]
    public void A_later_choice_without_an_emotion_gives_no_reward_left_from_an_earlier_cinematic()
    {
        World.StartLevel();
        English();
        var coins = World.Scene.coinController;

        EnterAndPickSecondChoice(Trigger("Lvl_Stranger", CurrencyType.EmotionPositive, CurrencyType.EmotionNegative));
        InputSystem.Press("menu.confirm");
        Engine.Run(0.5f);
        Assert.Equal(1, coins.EmotionNegative_Get());

        // This trigger puts Coin where EmotionNegative was, so the same pick must add no emotion.
        // EmotionNegative stays at the 1 earned in the first cinematic.
        EnterAndPickSecondChoice(Trigger("Lvl_Stranger", CurrencyType.EmotionPositive, CurrencyType.Coin));
        Assert.Equal("Harsh, but fair.", PhoneLine());
        Assert.Equal(1, coins.EmotionNegative_Get());
        Assert.Equal(0, coins.EmotionPositive_Get());
    }

    [Fact]
    public void A_cinematic_at_the_scene_start_plays_the_scene_dialogue_from_its_first_line_and_ends_without_a_trigger()
    {
        World.StartLevel();
        English();
        var cinematic = World.Scene.cinematicController;
        // what the editor sets on a level that opens with a cinematic
        cinematic.gameObject.AddComponent<VIDE_Assign>().assignedDialogue = "Lvl_Intro";
        cinematic.cinematicInTheBeginning = true;
        cinematic.allowSkip = true;

        // Nothing is entered here: the controller starts the assigned dialogue by itself after the
        // scene has run.
        Engine.Run(1.5f);
        Assert.True(cinematic.inCinematic);
        Assert.Equal("Wake up. The city needs you.", PhoneLine());

        // Each confirm advances one line. The intro has two lines, and the confirm after the
        // second ends the cinematic.
        InputSystem.Press("menu.confirm");
        Engine.Run(0.5f);
        Assert.Equal("The portal is to the east.", PhoneLine());

        InputSystem.Press("menu.confirm");
        Engine.Run(0.5f);
        Assert.False(cinematic.inCinematic);
        Assert.True(World.Player.controlEnabled);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void A_Traditional_Chinese_line_is_broken_by_position_like_the_other_languages_without_spaces()
    {
        World.StartLevel();
        World.Find<Language>("Language").SelectLanguage("zh-TW");

        // Both choices are Coin, because only the way the line breaks is checked.
        Trigger("Lvl_Intro", CurrencyType.Coin, CurrencyType.Coin).gameObject.SendMessage("OnTriggerEnter2D", World.Player.coll);
        Engine.Run(1f);
        // The text has no spaces to break at, so the expected <br> sits at a character position.
        Assert.Equal("醒醒吧。這座城市現在需要你，傳送門<br>就在東邊，快點出發吧。", PhoneLine());
    }
}
