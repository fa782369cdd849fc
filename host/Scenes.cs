// The scenes of the game's build settings, made in code: the splash (0), the main menu (1), the
// levels (2 to 220: one builder serves every level index) and the credits (221). The engine
// stand-in calls a builder inside Engine.Build when the scene loads, so Awake and OnEnable run
// after the whole scene is made. Tests build their scenes with these same builders.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem.Samples.RebindUI;
using UnityEngine.UI;

public static partial class Scenes
{
    public const int Splash = 0;
    public const int MainMenu = 1;
    /// <summary>The first level index (LevelController: below it nothing is saved as a level).</summary>
    public const int FirstLevel = 2;
    /// <summary>The level a new game starts (UIMainMenu.Btn_NewGame_AttackWarning).</summary>
    public const int NewGameLevel = 3;
    /// <summary>The last levels are the two endings Portal.SetCustomSceneIndex_FromSave picks (219, 220).</summary>
    public const int LastLevel = 220;
    /// <summary>Reached from the main menu's credits item and as the level after the last one.</summary>
    public const int Credits = 221;

    public static void RegisterAll()
    {
        SceneManager.Register(Splash, "Splash", BuildSplash);
        SceneManager.Register(MainMenu, "MainMenu", BuildMainMenu);
        for (int i = FirstLevel; i <= LastLevel; i++) SceneManager.Register(i, "Level" + i, BuildLevel);
        SceneManager.Register(Credits, "Credits", BuildCredits);
    }

    // ---- scene 0: splash ----

    /// <summary>
    /// The logos, and under splashParent the managers that the splash keeps for the whole game
    /// (each child carries the DontDestroyOnLoad component).
    /// </summary>
    public static void BuildSplash()
    {
        var splash = Make.Obj("SplashScreenController").AddComponent<SplashScreenController>();
        var canvas = Make.UI("Canvas", null);
        canvas.AddComponent<Canvas>();
        var logos = Make.Get<List<GameObject>>(splash, "listLogo_PC");
        foreach (var logo in new[] { "Logo_Publisher", "Logo_Studio", "Logo_Engine" })
            logos.Add(Make.Image(canvas.transform, logo, false).gameObject);
        Make.Set(splash, "animBlack", Make.Animator(canvas.transform, "Black"));

        var parent = Make.Obj("SplashParent");
        Make.Set(splash, "splashParent", parent);
        Kept(SoundController(Make.Obj("SoundController", parent.transform)));
        Kept(UserInput(Make.Obj("UserInput", parent.transform)));
        Kept(ObjectPool(Make.Obj("ObjectPool", parent.transform)));
        Kept(Language(Make.Obj("Language", parent.transform)));
        Kept(SteamManager(Make.Obj("SteamManager", parent.transform)));
        Kept(UIGlobal(Make.Obj("MainCanvasGlobal", parent.transform)));
    }

    static void Kept(GameObject go) => go.AddComponent<DontDestroyOnLoad>();

    // ---- scene 1: main menu ----

    /// <summary>
    /// The main menu: three groups (main items; difficulty; attack warning) walked with
    /// menu.up/down and menu.confirm, the settings menu and the credits panel.
    /// </summary>
    public static void BuildMainMenu()
    {
        var camParent = Make.Obj("MainCameraParent", null, "MainCameraParent");
        Make.Obj("Main Camera", camParent.transform, "MainCamera").AddComponent<Camera>();
        camParent.AddComponent<InputDeviceChangeHandler>();

        var canvas = Make.UI("MainMenuCanvas", null);
        canvas.tag = "MainCanvas";
        canvas.AddComponent<Canvas>();
        var ui = canvas.AddComponent<UIController_MainMenu>();
        ui.prefab_language = Language(Make.Prefab("Language"));
        ui.prefab_soundController = SoundController(Make.Prefab("SoundController"));
        ui.prefab_steamManager = SteamManager(Make.Prefab("SteamManager"));
        ui.prefab_userInput = UserInput(Make.Prefab("UserInput"));
        ui.prefab_uiControllerGlobal = UIGlobal(Make.Prefab("MainCanvasGlobal"));
        Make.Set(ui, "txtVersionNo", Make.Text(canvas.transform, "Version"));
        Make.Set(ui, "xboxGamerTag", Make.Text(canvas.transform, "GamerTag"));
        ui.imgBlackScreen = Make.Image(canvas.transform, "BlackScreen", false);
        Make.Set(ui, "music", MusicType.Track1);
        SpriteAssets(ui, "Xbox", "Keyboard", "Switch", "Deck");

        var menuObj = Make.UI("MainMenu", canvas.transform);
        var menu = menuObj.AddComponent<UIMainMenu>();
        menu.uiController_MainMenu = ui;
        Make.Set(menu, "uiHolder", menuObj);
        Make.Set(menu, "canGoBackUntilFirstGroup", true);

        var main = Group(menuObj.transform, "Group_Main", menu, UI_NavigationType.OneColumn);
        Item(main, "MENU_CONTINUE", menu.Btn_Continue);
        Item(main, "MENU_NEWGAMEPLUS", () => menu.Btn_NewGamePlusState(true), menu.Btn_NewGame);
        Item(main, "MENU_NEWGAME", () => menu.Btn_NewGamePlusState(false), menu.Btn_NewGame);
        Item(main, "MENU_SETTINGS", menu.Btn_Settings);
        Item(main, "MENU_CREDITS", menu.Btn_Credits);
        Item(main, "MENU_QUIT", menu.Btn_Quit);

        var difficulty = Group(menuObj.transform, "Group_Difficulty", menu, UI_NavigationType.OneColumn, false, 1);
        foreach (var d in new[] { "Easy", "Normal", "Hard" })
            Item(difficulty, "DIFFICULTY_" + d.ToUpperInvariant(), () => menu.Btn_NewGame_Difficulty(d));

        var warning = Group(menuObj.transform, "Group_AttackWarning", menu, UI_NavigationType.OneColumn, false);
        Item(warning, "ATTACKWARNING_ON", () => menu.Btn_NewGame_AttackWarning(true));
        Item(warning, "ATTACKWARNING_OFF", () => menu.Btn_NewGame_AttackWarning(false));

        menu.menuGroup = main;
        menu.list_menuGroup.AddRange(new[] { main, difficulty, warning });
        var perGroup = Make.Get<List<UnityEvent>>(menu, "list_event_MenuIndex");
        for (int i = 0; i < menu.list_menuGroup.Count; i++) perGroup.Add(new UnityEvent());
        Make.Set(ui, "menuGroup", main);

        var settings = SettingsMenu(canvas.transform, s => s.uiController_MainMenu = ui);
        Make.Set(settings, "mainMenu", menu);
        Make.Set(menu, "settingsMenu", settings);

        Make.UI("Credits", canvas.transform, false).AddComponent<UICredits>();
    }

    /// <summary>The input icon sets of a canvas, one per device ("Xbox", "Keyboard"...).</summary>
    static void SpriteAssets(Component c, params string[] devices)
    {
        foreach (var d in devices) Make.Set(c, "spriteAsset_" + d, Make.SpriteAsset("SpriteAsset_" + d));
    }

    // ---- menus ----

    /// <summary>A menu group with its selection frame; an inactive group wakes when its menu shows it.</summary>
    public static UIMenuGroup Group(Transform parent, string name, UIMenu menu, UI_NavigationType nav, bool active = true, int defaultIndex = 0)
    {
        var go = Make.UI(name, parent, active);
        var g = go.AddComponent<UIMenuGroup>();
        g.menuParent = menu;
        Make.Set(g, "navigationType", nav);
        Make.Set(g, "defaultIndex", defaultIndex);
        var frame = Make.UI("SelectionFrame", go.transform);
        frame.AddComponent<Animator>();
        Make.Set(g, "selectionFrame", (RectTransform)frame.transform);
        return g;
    }

    /// <summary>A menu item under its group (a direct child, as UIMenuItem expects), with its label and confirm listeners.</summary>
    public static UIMenuItem Item(UIMenuGroup g, string term, params UnityAction[] onConfirm)
        => Item(g, term, UIMenuItem.MenuItemType.Confirm, onConfirm);

    public static UIMenuItem Item(UIMenuGroup g, string term, UIMenuItem.MenuItemType type, params UnityAction[] onConfirm)
    {
        var go = Make.UI(term, g.transform);
        var item = go.AddComponent<UIMenuItem>();
        item.menuItemType = type;
        item.available = true;
        item.textItem = Make.TextItem(go.transform, "Text");
        item.textItem.GetComponent<TMPro.TextMeshProUGUI>().text = term;
        var confirm = Make.Get<UnityEvent>(item, "event_Confirm");
        foreach (var a in onConfirm) confirm.AddListener(a);
        g.listMenuItems.Add(item);
        return item;
    }

    /// <summary>A left/right item: the label and the value text (textItemAlt).</summary>
    static UIMenuItem Horizontal(UIMenuGroup g, string term, UnityAction left, UnityAction right)
    {
        var item = Item(g, term, UIMenuItem.MenuItemType.Horizontal);
        item.textItemAlt = Make.TextItem(item.transform, "Value");
        Make.Get<UnityEvent>(item, "event_ConfirmLeft").AddListener(left);
        Make.Get<UnityEvent>(item, "event_ConfirmRight").AddListener(right);
        return item;
    }

    static UIMenuItem Checkbox(UIMenuGroup g, string term, UnityAction toggle)
    {
        var item = Item(g, term, UIMenuItem.MenuItemType.Checkbox, toggle);
        var box = Make.UI("Checkbox", item.transform);
        Make.Set(item, "checkbox", box);
        Make.Set(item, "imgCheckboxFill", Make.Image(box.transform, "Fill"));
        return item;
    }

    static UIMenuItem SliderItem(UIMenuGroup g, string term)
    {
        var item = Item(g, term, UIMenuItem.MenuItemType.Slider);
        item.slider = Make.Slider(item.transform, "Slider", 100);
        Make.Set(item, "txtSliderValue", Make.Tmp(item.transform, "Value"));
        Make.Set(item, "sliderUnitChangeValue", 5);
        return item;
    }

    /// <summary>
    /// The settings menu (a sub menu): language, difficulty, resolution, toggles and the four volumes,
    /// and on its second tab the bindings page.
    /// parentRef sets the menu's parent (the main menu's controller, or the level's UIController).
    /// </summary>
    public static UISettingsMenu SettingsMenu(Transform parent, Action<UISettingsMenu> parentRef)
    {
        var go = Make.UI("SettingsMenu", parent);
        var s = go.AddComponent<UISettingsMenu>();
        parentRef(s);
        s.menuType = MenuType.SubMenu;
        var holder = Make.UI("Holder", go.transform, false);
        Make.Set(s, "uiHolder", holder);

        var g = Group(holder.transform, "Group_Settings", s, UI_NavigationType.OneColumn);
        Make.Set(s, "textItemLang", Horizontal(g, "SETTINGS_LANGUAGE", s.LangChange_Prev, s.LangChange_Next).textItemAlt);
        var difficulty = Horizontal(g, "SETTINGS_DIFFICULTY", s.DifficultyChange_Prev, s.DifficultyChange_Next).textItemAlt;
        difficulty.gameObject.AddComponent<I2.Loc.Localize>();   // the game sets it a term (DIFFICULTY_EASY...)
        Make.Set(s, "textItemDifficulty", difficulty);
        Make.Set(s, "textItemRes", Horizontal(g, "SETTINGS_RESOLUTION", s.ResolutionChange_Prev, s.ResolutionChange_Next).textItemAlt);
        Make.Set(s, "menuItem_FullScreen", Checkbox(g, "SETTINGS_FULLSCREEN", s.Fullscreen_Toggle));
        Make.Set(s, "menuItem_Vsync", Checkbox(g, "SETTINGS_VSYNC", s.Vsync_Toggle));
        Make.Set(s, "menuItem_AttackWarningUI", Checkbox(g, "SETTINGS_ATTACKWARNING", s.AttackWarningUI_Toggle));
        Make.Set(s, "menuItem_Vibration", Checkbox(g, "SETTINGS_VIBRATION", s.Vibration_Toggle));
        Make.Set(s, "menuItem_ScreenShake", Checkbox(g, "SETTINGS_SCREENSHAKE", s.ScreenShake_Toggle));
        Make.Set(s, "menuItem_ScreenFlash", Checkbox(g, "SETTINGS_SCREENFLASH", s.ScreenFlash_Toggle));
        var volumes = Make.Get<AudioType_UIMenuItem_Dictionary>(s, "dicAudioVolumes");
        foreach (AudioType t in Enum.GetValues(typeof(AudioType)))
        {
            var item = SliderItem(g, "SETTINGS_VOLUME_" + t.ToString().ToUpperInvariant());
            item.slider.onValueChanged.AddListener(v => s.SliderValue_OnChange_UpdateAudioVolume(item));
            volumes[t] = item;
        }
        s.menuGroup = g;
        s.list_menuGroup.Add(g);

        // the bindings page, the second tab (menu.tab_right): a row per player action showing its
        // key, redrawn on a device change and after a bulk change of bindings; menu.default there
        // resets them and saves it
        var page = Make.UI("Bindings", holder.transform, false);
        var bindings = page.AddComponent<RebindActionUI_Parent>();
        Make.Get<UnityEvent>(bindings, "event_Reset").AddListener(s.SaveCache_InputConfig);
        foreach (var action in new[] { "jump", "roll", "melee", "hammer", "fire", "fire_secondary", "shield", "interact", "disguise" })
        {
            var row = Make.Child<RebindActionUI>(page.transform, "Rebind_" + action);
            var key = Make.TextItem(row.transform, "Binding");
            key.GetComponent<TMPro.TextMeshProUGUI>().text = "{" + action + "}";
            Make.Icons(key);
            row.completeBulkRebindEvent.AddListener(key.UpdateInputInText);
            Make.AddTo(bindings, "listRebindActionUI", row);
        }
        s.menuTabs = Tabs(holder.transform, s, ("TAB_SETTINGS", g.gameObject, page, null), ("TAB_BINDINGS", page, g.gameObject, bindings.UpdateAllInputUI));
        return s;
    }

    /// <summary>A menu's tab bar: each tab shows its page and hides the other, and runs its select event.</summary>
    static UIMenuTabs Tabs(Transform parent, UIMenu m, params (string name, GameObject show, GameObject hide, UnityAction onSelect)[] pages)
    {
        var tabs = Make.UI("Tabs", parent).AddComponent<UIMenuTabs>();
        Make.Set(tabs, "menuParent", m);
        foreach (var (name, show, hide, onSelect) in pages)
        {
            var tab = Make.UI(name, tabs.transform).AddComponent<UIMenuTabItem>();
            Make.Set(tab, "imgBG", Make.Image(tab.transform, "BG"));
            Make.Set(tab, "textItem", Make.TextItem(tab.transform, "Text"));
            if (onSelect != null) Make.Get<UnityEvent>(tab, "events_OnSelect").AddListener(onSelect);
            Make.AddTo(tab, "listEnable", show);
            Make.AddTo(tab, "listDisable", hide);
            Make.AddTo(tabs, "listTabItems", tab);
        }
        return tabs;
    }

    // ---- scene 221: credits ----

    /// <summary>
    /// The credits: the scrolling items (their animation moves slidingItemsParent up), the black
    /// screen, and the skip slider that any menu input reveals (hold menu.confirm to skip).
    /// </summary>
    public static void BuildCredits()
    {
        var canvas = Make.UI("CreditsCanvas", null);
        canvas.AddComponent<Canvas>();
        var credits = canvas.AddComponent<UI_Credits>();
        credits.prefab_language = Language(Make.Prefab("Language"));
        credits.prefab_soundController = SoundController(Make.Prefab("SoundController"));
        credits.prefab_userInput = UserInput(Make.Prefab("UserInput"));
        Make.Set(credits, "music", MusicType.Track12);
        var sliding = Make.UI("SlidingItems", canvas.transform);
        sliding.AddComponent<Animator>();
        Make.Set(credits, "slidingItemsParent", sliding);
        Make.Set(credits, "txtVersionNo", Make.Text(canvas.transform, "Version"));
        Make.Set(credits, "animBlackScreen", Make.Animator(canvas.transform, "BlackScreen", false));

        var chars = Make.UI("Chars", sliding.transform).AddComponent<UI_CreditsChars>();
        Make.Set(chars, "imgChar", Make.Image(chars.transform, "Char"));
        Make.Set(chars, "imgChar_OtherPart", Make.Image(chars.transform, "Char_OtherPart", false));
        for (int i = 0; i < 3; i++) Make.AddTo(chars, "listChars", Make.Sprite("Char" + i));

        var skip = Make.UI("Skip", canvas.transform, false);
        Make.Set(credits, "skipSliderParent", skip);
        var g = Group(skip.transform, "Group_Skip", null, UI_NavigationType.OneRow);
        Item(g, "CREDITS_SKIP");
        Make.Set(g, "confirmOnly", true);
        Make.Set(g, "confirmHold", true);
        Make.Set(g, "sliderConfirm", Make.Slider(skip.transform, "SkipSlider", 100));
        Make.Set(g, "sliderConfirm_Bg", Make.Image(skip.transform, "SkipSlider_Bg"));
        Make.Set(g, "sliderConfirm_Text", Make.TextItem(skip.transform, "SkipText"));
        Make.Get<UnityEvent>(g, "event_ConfirmCustom").AddListener(credits.EndScene);
    }
}
