// Coins, combos and emotions: the count and the HUD rise once per gain; a combo pays out its coins.
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

public class CoinTests
{
    static string Hud(UICoinParent parent, string field = "txtCoin") => Make.Get<Text>(parent, field).text;

    [Fact]
    public void A_kill_raises_the_coins_and_the_HUD_once_and_a_choice_raises_its_emotion()
    {
        World.StartLevel();
        Engine.Run(0.5f);
        var scene = World.Scene;
        var enemy = Object.FindObjectsOfType<Enemy>().OrderBy(e => e.transform.position.x).First();

        // a ranged hit that kills, as Bullet.OnTriggerEnter_Enemy deals it
        enemy.TakeDamage(1000);
        enemy.PlayerHit(-1, 1000, Vector2.one, AttackType.Ranged);
        Engine.Run(0.2f);

        Assert.Equal(10, scene.coinController.Coin_Get());
        Assert.Equal("10", Hud(scene.uiController.coinParent));
        Assert.Equal("+10", Hud(scene.uiController.coinParent, "txtCoin_Increase"));
        Engine.Run(2.5f);
        Assert.Equal(10, scene.coinController.Coin_Get());
        Assert.False(Make.Get<Text>(scene.uiController.coinParent, "txtCoin_Increase").gameObject.activeSelf);

        // a dialogue choice's reward event (CinematicController wires it to the choice)
        scene.coinController.EmotionPositive_Increase(scene.player);
        Assert.Equal("1", Hud(scene.uiController.coinEmotionPositive));
        Assert.Single(scene.worldCanvas.transformLayer.GetComponentsInChildren<ObjPool_UI>());
        Assert.Equal(10, scene.coinController.Coin_Get());
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void A_combo_banks_coins_up_to_its_limit_and_pays_them_out_when_it_ends()
    {
        World.StartLevel();
        Engine.Run(0.5f);
        var combo = World.Scene.comboController;
        combo.comboLimit = 2;

        // a big combo (a scene event): 2500 points fill the 300-point bar eight times, 3 coins a bar,
        // until 2 shown coins (10 banked) are reached
        combo.ComboIncrease_Custom_500();
        Assert.Equal(12, combo.comboCoins);
        Assert.Equal(0, World.Scene.coinController.Coin_Get());

        combo.ComboEnd();
        combo.ComboIncrease(ComboType.PunchThree);
        Engine.Run(4f);

        Assert.Equal(12, World.Scene.coinController.Coin_Get());
        Assert.Equal("12", Hud(World.Scene.uiController.coinParent));
        Assert.Equal(0, combo.comboCoins);
    }

    [Fact]
    public void A_finisher_shows_its_combo_text_in_the_finisher_colour()
    {
        World.StartLevel();
        Engine.Run(0.5f);
        World.Scene.comboController.ComboIncrease(ComboType.SwordFinisher);
        var text = Make.Get<GameObject>(World.Scene.uiController.comboHolder, "textHolder").GetComponentInChildren<UITextItem>();
        Assert.Equal(text.listClrCustom[1], text.txtPro.color);
    }

    [Fact]
    public void A_third_punch_that_lands_shows_its_combo_text()
    {
        World.StartLevel();
        Frames.FirstEnemy().attackController.canAttack = false;
        World.Run(0.2f);   // on the floor where it was put
        for (int i = 0; i < 3; i++)
        {
            InputSystem.Press("melee");
            World.Run(0.35f);
        }
        var text = Make.Get<GameObject>(World.Scene.uiController.comboHolder, "textHolder").GetComponentInChildren<UITextItem>();
        Assert.Equal("Triple Punch", text.txtPro.text);
    }

    [Fact]
    public void The_kill_that_empties_the_portals_list_pays_the_banked_combo()
    {
        World.StartLevel();
        Engine.Run(0.5f);
        var sc = World.Scene;
        sc.comboController.ComboIncrease_Custom_500();
        int banked = sc.comboController.comboCoins;
        Assert.True(banked > 0);

        foreach (var e in World.Enemies()) e.TakeDamage(1000);
        World.Run(4f);
        Assert.Equal(0, sc.comboController.comboCoins);
        Assert.Equal(2 * 10 + banked, sc.coinController.Coin_Get());   // the two kills' coins and the combo
    }

    [Fact]
    public void Fixed_gains_apply_the_drop_multiplier_once_even_before_the_level_has_started()
    {
        World.Start();
        SaveSystem.BuyUpgrade(UpgradeItemType.Coin_DropMultiplier);
        World.Load(Scenes.Splash);
        World.Load(Scenes.NewGameLevel);
        var shortcut = Make.Obj("CoinShortcut").AddComponent<Coin_Shortcut>();

        // a scene event that grants coins before the scene has run its first update
        shortcut.Coin_Increase_10(shortcut.gameObject);
        Assert.Equal(15, World.Scene.coinController.Coin_Get());

        Engine.Run(0.5f);
        shortcut.Coin_Increase_5(shortcut.gameObject);
        Assert.Equal(8, World.Scene.coinController.Coin_Get());
        Assert.Equal("8", Hud(World.Scene.uiController.coinParent));
        Assert.Empty(Engine.exceptions);
    }
}
