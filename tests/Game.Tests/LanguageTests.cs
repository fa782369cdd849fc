// The language picked from the system or the save, switched and kept; localized text with the key icon of its action.
using System.Globalization;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class LanguageTests
{
    /// <summary>
    /// An expression-bodied property, so each read repeats the lookup by name and no reference from
    /// an earlier scene is held.
    /// </summary>
    static Language Lang => World.Find<Language>("Language");
    /// <summary>
    /// The language code as the save system returns it from the general settings, which lets each
    /// switch be checked as soon as it is made, with no reload.
    /// </summary>
    static string Kept => SaveSystem.Load_Settings_General().lang;

    // the first line of a dialogue as VIDE gives it in its current language
    static string FirstLine(string dialogue)
    {
        // Each call builds a new talker pointing at the named dialogue, starts it with a new VD2
        // and returns comments[0], so the text reflects whatever language is current at that
        // moment.
        var assign = Make.Obj("Talker").AddComponent<VIDE_Assign>();
        assign.assignedDialogue = dialogue;
        return new VIDE_Data.VD2().BeginDialogue(assign).comments[0];
    }

    [Fact]
    public void The_language_comes_from_the_system_then_from_the_save_and_each_switch_is_kept_and_reaches_both_localizations()
    {
        World.Start();
        // The system culture is kept here and put back in the finally block, so the tr-TR set for
        // this test does not reach later tests in the same process.
        CultureInfo system = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo("tr-TR");
        try
        {
            // No language is saved yet, so the splash takes "tr" from the culture; both the save
            // and I2 Localization are checked to agree.
            World.Load(Scenes.Splash);
            Assert.Equal("tr", Kept);
            Assert.Equal("Turkish", LocalizationManager.CurrentLanguage);

            // The order the switches walk is shown by the asserts: Prev from Turkish gives
            // English, Prev again gives Traditional Chinese, and Next from there returns to
            // English.
            Lang.Lang_Change_Prev();
            Assert.Equal("en", Kept);
            Assert.Equal("English", LocalizationManager.CurrentLanguage);
            Assert.Equal("Wake up. The city needs you.", FirstLine("Lvl_Intro"));

            Lang.Lang_Change_Prev();
            Assert.Equal("zh-TW", Kept);
            Assert.Equal("Traditional Chinese", LocalizationManager.CurrentLanguage);
            Assert.Equal("醒醒吧。這座城市現在需要你，傳送門就在東邊，快點出發吧。", FirstLine("Lvl_Intro"));

            Lang.Lang_Change_Next();
            Assert.Equal("en", Kept);

            // A fresh start with zh-TW saved while the culture is still tr-TR: the splash must
            // take the saved language over the system one.
            World.Start();
            SaveSystem.Save_Settings_General_Language("zh-TW");
            World.Load(Scenes.Splash);
            Assert.Equal("Traditional Chinese", LocalizationManager.CurrentLanguage);
        }
        finally
        {
            CultureInfo.CurrentUICulture = system;
        }
    }

    [Fact]
    public void A_localized_text_shows_its_term_with_the_key_icon_of_its_action()
    {
        World.StartLevel();
        Lang.SelectLanguage("en");
        // A key is pressed before the hint is built, so the sprite asset asserted below is the
        // keyboard one.
        InputSystem.Press("jump");

        // a hint on the in-game canvas, laid out as its prefab: localized, with input icons
        var go = Make.UI("HammerHint", World.Scene.uiController.transform, false);
        go.AddComponent<TextMeshProUGUI>();
        go.AddComponent<Localize>();
        var text = go.AddComponent<UITextItem>();
        go.AddComponent<InputDeviceChange_UI>().inputActionType = InputActionType.Player;
        go.SetActive(true);

        // The term's text comes back with its action's key as sprite 32 of the keyboard sprite
        // asset.
        text.SetTextWithInput("EQUIPMENT_HAMMER_DESC");
        Assert.Equal("Press <sprite=32> to swing the hammer.", text.txtPro.text);
        Assert.Equal("SpriteAsset_Keyboard", text.txtPro.spriteAsset.name);
    }

    [Fact]
    public void The_shop_description_shows_its_term_in_the_language_picked()
    {
        World.StartLevel();
        Lang.SelectLanguage("en");
        Object.FindObjectOfType<UpgradeMenuShortcut>().UpgradeUI_Open();
        // Half a second lets the menu open before its description is read.
        World.Run(0.5f);
        var desc = Make.Get<UITextItem>(World.Scene.uiController.menuParent.upgradeMenu, "txtDesc").txtPro;
        Assert.Equal("Raises your maximum health.", desc.text);

        // No frame runs between the switch and the assert, so the description must change in the
        // same call.
        Lang.SelectLanguage("tr");
        Assert.Equal("Azami canını artırır.", desc.text);
    }

    [Fact]
    public void The_item_popup_shows_the_health_piece_in_the_language_picked()
    {
        World.StartLevel();
        Lang.SelectLanguage("en");
        World.Scene.uiController.itemPopup.Activate_Instant(UpgradeItemType.Health_Piece);
        World.Run(0.5f);
        var header = Make.Get<UITextItem>(World.Scene.uiController.itemPopup, "txtItem_Header").txtPro;
        Assert.Equal("Health Piece", header.text);

        // As with the shop, the header must follow the switch within the same call.
        Lang.SelectLanguage("tr");
        Assert.Equal("Can Parçası", header.text);
    }
}
