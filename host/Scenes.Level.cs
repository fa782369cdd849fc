// The level scene, one layout for every level index: the camera parent with the scene's
// controllers, the in-game canvas with the HUD and the menus, the world canvas, the player, a few
// enemies, a checkpoint, a pickup, a chest, a door, a merchant, the shield, the hammer, a ledge, a
// moving platform and the portal to the next level, on a floor. Along x: ledge -16 (its top at
// y 1.9), the platform (its top at y 1.25) from -13 to -9, merchant -6, shield -4.5, hammer -3,
// player 0, pickup 4, enemies 10 and 16, a dialogue 19, checkpoint 22, chest 26, door 30, portal 40.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;

public static partial class Scenes
{
    // layers the game's code compares with GameObject.layer
    public const int LayerPlayer = 8, LayerPlayerBullet = 9, LayerEnemy = 11, LayerEnemyBullet = 12, LayerWall = 15, LayerPlayerTrigger = 25, LayerEnemyTrigger = 26, LayerShield = 28;

    /// <summary>
    /// Builds the whole scene in a fixed order. CameraParent comes first because its
    /// SceneController loads the upgrade and equipment data that the last two lines pass on.
    /// MainCanvas comes before Player because the player is handed the health warning found under
    /// the canvas. Enemies comes before Pieces because Pieces puts them on the portal's check list.
    /// </summary>
    public static void BuildLevel()
    {
        // The returned SceneController is the one Pieces stores the checkpoint controller on, and
        // the source of the data passed to the upgrade menu below.
        var scene = CameraParent();
        // Kept for its HealthWarningEffect and its menu parent, both read further down.
        var ui = MainCanvas();
        WorldCanvas();
        Floor();
        // The player starts at the origin, on the floor's top edge at y -1.1 through its ground
        // check. The HealthWarning object under the canvas is made without the false flag that the
        // hidden pieces use. That matters because GetComponentInChildren() with no arguments skips
        // inactive objects and would then return null.
        var player = Player(new Vector3(0, 0, 0), ui.GetComponentInChildren<HealthWarningEffect>());
        // Enemies is given the x positions 10 and 16. It then marks the second one (x 16) as the
        // dodging, talking enemy, so this array needs at least two entries.
        var enemies = Enemies(new[] { 10f, 16f });
        // Pieces needs the player for the shield and hammer pickup listeners and the enemies for
        // the portal's check list.
        Pieces(scene, player, enemies);
        // The upgrade menu gets the values that CameraParent loaded into the scene controller,
        // rather than loading them a second time.
        ui.menuParent.upgradeMenu.upgradeData = scene.upgradeData;
        ui.menuParent.upgradeMenu.equipmentData = scene.equipmentData;
    }

    // ---- camera parent: the scene's controllers ----

    static SceneController CameraParent()
    {
        // The root object for the scene's controllers. The camera, the border markers, the camera
        // trigger and the level setup are all parented under it below.
        var go = Make.Obj("MainCameraParent", null, "MainCameraParent");
        go.AddComponent<Animator>();
        var sc = go.AddComponent<SceneController>();
        go.AddComponent<CinematicController>();
        go.AddComponent<CoinController>();
        go.AddComponent<ComboController>().autoFinish = true;
        var dialogueData = go.AddComponent<DialogueData>();
        go.AddComponent<InputDeviceChangeHandler>();
        // The cinematic controller reads its dialogue data from this same camera-parent object.
        Make.Set(go.GetComponent<CinematicController>(), "dialogueData", dialogueData);

        sc.music = MusicType.Bar;
        sc.coinDropAllowed = true;
        Make.Set(sc, "lvlNextSoundOn", true);
        // Each prefab_ field gets a template object made by Make.Prefab and filled in by the
        // builder of the same name. The scene controller keeps them as prefabs, not as live scene
        // objects.
        sc.languagePrefab = Language(Make.Prefab("Language"));
        sc.prefab_soundController = SoundController(Make.Prefab("SoundController"));
        sc.prefab_lvlController = LevelController(Make.Prefab("LevelController"));
        sc.prefab_ObjPool = ObjectPool(Make.Prefab("ObjectPool"));
        sc.prefab_steamManager = SteamManager(Make.Prefab("SteamManager"));
        sc.prefab_bloodEffectController = BloodEffectController(Make.Prefab("BloodEffectController"));
        sc.prefab_rumbleController = Rumble(Make.Prefab("RumbleController"));
        sc.prefab_userInput = UserInput(Make.Prefab("UserInput"));
        sc.prefab_uiControllerGlobal = UIGlobal(Make.Prefab("MainCanvasGlobal"));
        sc.spriteDiffuse = new Material { name = "SpriteDiffuse" };
        sc.spriteDiffuseBleak = new Material { name = "SpriteDiffuseBleak" };
        sc.spriteDiffuseBleakAlpha = new Material { name = "SpriteDiffuseBleakAlpha" };
        sc.spriteDiffuseBleak2 = new Material { name = "SpriteDiffuseBleak2" };
        sc.spriteDiffuseMask = new Material { name = "SpriteDiffuseMask" };
        sc.spriteDefault = new Material { name = "SpriteDefault" };
        // The upgrade and equipment data are loaded once here. BuildLevel later hands the same
        // fields to the upgrade menu.
        sc.upgradeData = UpgradeData.Load();
        sc.equipmentData = EquipmentData.Load();

        var camObj = Make.Obj("Main Camera", go.transform, "MainCamera");
        // At z -10 the camera sits in front of the sprites, which all stand at z 0.
        camObj.transform.localPosition = new Vector3(0, 0, -10);
        camObj.AddComponent<Camera>();
        camObj.AddComponent<Animator>();
        camObj.AddComponent<Main>();
        var shake = camObj.AddComponent<Shake>();
        Make.Set(shake, "shakingTransform", camObj.transform);
        var cc = camObj.AddComponent<CameraController>();
        // A second camera for the UI, made as a child of the main camera and switched off straight
        // away.
        cc.uiCam = Make.Obj("UICamera", camObj.transform).AddComponent<Camera>();
        cc.uiCam.gameObject.SetActive(false);
        cc.speed = new Vector2(3, 3);
        cc.flipSpeed = 2;
        cc.flipToNormalSpeed = 2;
        cc.canFlip = true;
        cc.flipCool = 0.5f;
        cc.camTargetDif = new Vector2(2, 1);
        // maxDif and minDif are mirror images around zero. Each axis is bounded on both sides: -4
        // to 4 on x and -3 to 3 on y.
        cc.maxDif = new Vector2(4, 3);
        cc.minDif = new Vector2(-4, -3);
        cc.maxVelocity = new Vector2(20, 20);
        cc.defaultUnitSize = 8;
        // The four borders are markers under the camera parent. The left one at x -50 lines up
        // with the floor's left edge (floor centre 50, width 200, so it spans -50 to 150). The
        // right one lies beyond the floor's end, at 200.
        Make.Set(cc, "borderLeft", Marker("BorderLeft", go.transform, new Vector2(-50, 0)).transform);
        Make.Set(cc, "borderRight", Marker("BorderRight", go.transform, new Vector2(200, 0)).transform);
        Make.Set(cc, "borderUp", Marker("BorderUp", go.transform, new Vector2(0, 30)).transform);
        Make.Set(cc, "borderBottom", Marker("BorderBottom", go.transform, new Vector2(0, -10)).transform);
        // how near the view's centre comes to a border: half the view (defaultUnitSize wide, 16:9)
        Make.Set(cc, "borderDistanceX", 8f);
        // 4.5 is 8 × 9 / 16, the vertical half for the same 16:9 view as the 8 on x.
        Make.Set(cc, "borderDistanceY", 4.5f);

        // A trigger box for the camera. The scene controller keeps it as camTriggerObj.
        var camTrigger = Make.Obj("CamTrigger", go.transform);
        camTrigger.AddComponent<BoxCollider2D>().isTrigger = true;
        camTrigger.AddComponent<CamTrigger>();
        sc.camTriggerObj = camTrigger;
        // The level-setup component sits on its own child of the camera and is stored on the scene
        // controller by name.
        Make.Set(sc, "cam_LvlSetup", Make.Obj("Cam_LvlSetup", camObj.transform).AddComponent<Cam_LvlSetup>());
        return sc;
    }

    // ---- the in-game canvas ----

    static UIController MainCanvas()
    {
        // The canvas for the HUD, the flashes, the dialogue choices and the menus. All of them are
        // parented under t.
        var go = Make.UI("MainCanvas", null);
        go.tag = "MainCanvas";
        go.AddComponent<Canvas>();
        var ui = go.AddComponent<UIController>();
        var t = go.transform;
        // The button sprites are set up for three input devices by name (Xbox, Keyboard, Deck).
        SpriteAssets(ui, "Xbox", "Keyboard", "Deck");

        var hud = Make.UI("HUD", t);
        // The HUD root is added to listHud, so the UI controller can reach it as a whole.
        Make.AddTo(ui, "listHud", hud);
        // The cast needs Make.UI to give the object a RectTransform. Otherwise it throws
        // InvalidCastException.
        ui.upperLeft = (RectTransform)Make.UI("UpperLeft", hud.transform).transform;
        ui.upperLeft.gameObject.AddComponent<SiblingReorder>();
        // The compass is made inactive, as are the other pieces built with false.
        ui.compass = Make.UI("Compass", hud.transform, false);
        ui.txtLvlNo = Make.Text(hud.transform, "LvlNo");
        ui.timerText = Make.Text(hud.transform, "Timer");
        ui.txtRestart = Make.Text(hud.transform, "Restart");
        // The restart text is hidden at the start.
        ui.txtRestart.gameObject.SetActive(false);
        ui.txtTimerCountdown = Make.Text(hud.transform, "TimerCountdown");

        // One helper builds three counters with the same texts: the coins and the two emotion
        // currencies. The upgrade menu shows these currencies with its spriteCoin and emotion
        // sprites.
        ui.coinParent = CoinParent(hud.transform, "Coins", ui);
        ui.coinEmotionPositive = CoinParent(hud.transform, "EmotionPositive", ui);
        ui.coinEmotionNegative = CoinParent(hud.transform, "EmotionNegative", ui);
        ui.comboHolder = ComboHolder(hud.transform, ui);
        ui.weaponInfoHolder = WeaponInfoHolder(hud.transform);
        ui.weaponInfoHolder_Anomaly = WeaponInfoHolderAnomaly(hud.transform);
        ui.keycards = Make.UI("Keycards", hud.transform).AddComponent<UIKeycards>();
        Make.Set(ui.keycards, "spriteEmpty", Make.Sprite("KeycardEmpty"));
        // For every KeycardType value, an image is added to listImgKeycards in enum order. A
        // sprite named Keycard_ plus the value goes into the dictionary; the dictionary is held by
        // the UIController, not by the keycard component. The indexer overwrites, so the
        // dictionary holds one sprite per key.
        foreach (KeycardType k in Enum.GetValues(typeof(KeycardType)))
        {
            Make.AddTo(ui.keycards, "listImgKeycards", Make.Image(ui.keycards.transform, "Keycard_" + k));
            Make.Get<KeycardType_Sprite_Dictionary>(ui, "dicKeycardSprite")[k] = Make.Sprite("Keycard_" + k);
        }
        ui.passcodePieces = Make.UI("PasscodePieces", hud.transform).AddComponent<UIPasscodePieces>();
        // Four passcode piece images, named Piece0 to Piece3, are added in that order.
        for (int i = 0; i < 4; i++) Make.AddTo(ui.passcodePieces, "listImgPasscodePieces", Make.Image(ui.passcodePieces.transform, "Piece" + i));

        // The chapter intro is made inactive and is given a reference back to the controller that
        // owns it.
        ui.chapterIntro = Make.UI("ChapterIntro", t, false).AddComponent<UI_ChapterIntro>();
        ui.chapterIntro.uiController = ui;
        // The shield-break icon is a prefab with its own Animator, not a child of the canvas.
        ui.icon_shieldBreak = Make.Prefab("Icon_ShieldBreak");
        ui.icon_shieldBreak.AddComponent<Animator>();
        ui.fadeAnim = Make.Animator(t, "Fade");
        // The flash image starts inactive. Its FlashEffect is handed to the controller below.
        var flash = Make.UI("FlashEffect", t, false);
        flash.AddComponent<Image>();
        var flashEffect = flash.AddComponent<FlashEffect>();
        // alpha steps every 0.05 s: the kill flash fades in 0.5 s, a hit in 0.1 s, a heal in 0.5 s
        Make.Set(flashEffect, "fadeOutUpdateRate", 0.05f);
        Make.Set(flashEffect, "fadeOutSpeed", 0.1f);
        Make.Set(flashEffect, "fadeOutSpeed_takeDamage", 0.25f);
        Make.Set(flashEffect, "fadeOutSpeed_takeHealth", 0.05f);
        // The kill colour starts at alpha 1, while the hit and heal colours start at 0.5. With the
        // rates above this gives 1 / 0.1 = 10 steps, 0.5 / 0.25 = 2 steps and 0.5 / 0.05 = 10
        // steps, each step 0.05 s.
        flashEffect.killColor = Color.white;
        flashEffect.takeDamageColor = new Color(1, 0, 0, 0.5f);
        flashEffect.takeHealthColor = new Color(0, 1, 0, 0.5f);
        Make.Set(ui, "flashEffect", flashEffect);
        Make.Set(ui, "animBlackBar", Make.Animator(t, "BlackBar"));
        Make.Set(ui, "blackScreen_2", Make.UI("BlackScreen2", t, false));

        // This is the one HealthWarningEffect under the canvas, the one BuildLevel finds for the
        // player.
        var warning = Make.UI("HealthWarning", t).AddComponent<HealthWarningEffect>();
        Make.Set(warning, "healthLimit", 30);
        Make.Set(warning, "animDuration", 1f);
        // A linear 0-to-1 curve over animDuration 1 s. The alpha peaks stay below full: 0.6 for
        // the overlay and 0.8 for the lines.
        Make.Set(warning, "animCurve", AnimationCurve.Linear(0, 0, 1, 1));
        Make.Set(warning, "alphaMax", 0.6f);
        Make.Set(warning, "alphaMax_Line", 0.8f);
        // the red overlay and its lines are hidden until the warning shows them
        var warningImg = Make.Image(warning.transform, "Effect", false);
        warningImg.color = Color.red;
        Make.Set(warning, "effectImg", warningImg);
        Make.Set(warning, "imgLines", Make.Image(warning.transform, "Lines", false));

        // The holder for the dialogue choices. Its button list is a child built next.
        ui.dialogueChoiceObj = Make.UI("DialogueChoice", t, false);
        ui.dialogueBoxButtonsScript = Make.UI("DialogueButtons", ui.dialogueChoiceObj.transform).AddComponent<UIDialogueButtonList>();
        ui.dialogueBoxButtonsScript.gameObject.AddComponent<Animator>();
        // Three choice buttons, each made inactive. They are appended to dialogueButtons in order,
        // so a list index matches the number in the button's name.
        for (int i = 0; i < 3; i++)
        {
            var btn = Make.Child<Button>(ui.dialogueBoxButtonsScript.transform, "Choice" + i, false);
            var db = btn.gameObject.AddComponent<UIDialogueBtn>();
            // Each UIDialogueBtn is given its own text, its selection frame (inactive) and the
            // frame's image, all children of its button.
            Make.Set(db, "txtItem", Make.Tmp(btn.transform, "Text"));
            Make.Set(db, "selectionFrame", Make.UI("SelectionFrame", btn.transform, false));
            Make.Set(db, "img_SelectionFrame", Make.Image(btn.transform, "SelectionFrameImg"));
            // An orange-yellow tint kept on every choice button as clrEmotion.
            db.clrEmotion = new Color(1f, 0.8f, 0.2f);
            Make.AddTo(ui.dialogueBoxButtonsScript, "dialogueButtons", btn);
        }
        // the choice holder is on in the scene (its list wakes with the buttons), the buttons hidden
        ui.dialogueChoiceObj.SetActive(true);

        // The item popup and the menus are built last, under the canvas root, so they come after
        // the HUD among its children.
        ui.itemPopup = ItemPopup(t);
        ui.menuParent = MenuParent(t, ui);
        return ui;
    }

    /// <summary>
    /// Builds a currency counter. It has a count and an increase text for the HUD, a second pair
    /// for the upgrade menu, and a 2 s time for the increase text.
    /// </summary>
    static UICoinParent CoinParent(Transform parent, string name, UIController ui)
    {
        var c = Make.UI(name, parent).AddComponent<UICoinParent>();
        Make.Set(c, "txtCoin", Make.Text(c.transform, "Count"));
        Make.Set(c, "txtCoin_Increase", Make.Text(c.transform, "Increase"));
        Make.Set(c, "txtCoin_UpgradeMenu", Make.Text(c.transform, "Count_UpgradeMenu"));
        Make.Set(c, "txtCoin_Increase_UpgradeMenu", Make.Text(c.transform, "Increase_UpgradeMenu"));
        Make.Set(c, "coinIncreaseDisappearTime", 2f);
        Make.Set(c, "uiController", ui);
        return c;
    }

    /// <summary>
    /// The combo display. The coin unit value is 3. The slider carries its own Shake and Animator,
    /// and the gold text sits under its own animated parent.
    /// </summary>
    static UI_ComboHolder ComboHolder(Transform parent, UIController ui)
    {
        var c = Make.UI("ComboHolder", parent).AddComponent<UI_ComboHolder>();
        Make.Set(c, "coinIncrease_UnitValue", 3);
        Make.Set(c, "uiController", ui);
        Make.Set(c, "textHolder", Make.UI("TextHolder", c.transform));
        var slider = Make.Slider(c.transform, "SliderCombo");
        Make.Set(c, "sliderCombo", slider);
        Make.Set(c, "shake_sliderCombo", slider.gameObject.AddComponent<Shake>());
        Make.Set(c, "anim_sliderCombo", slider.gameObject.AddComponent<Animator>());
        Make.Set(c, "textComboCoins", Make.TextItem(c.transform, "ComboCoins"));
        var gold = Make.Animator(c.transform, "GoldParent");
        Make.Set(c, "anim_goldParent", gold);
        Make.Set(c, "text_gold", Make.TextItem(gold.transform, "Gold"));
        return c;
    }

    /// <summary>
    /// Builds one weapon slot. The sliders argument controls how many slider-and-line pairs go into
    /// the public listSliders and listSliderLines lists: 1 for the main and secondary slots and the
    /// anomaly powers, 0 for the rest. Those lists must already exist on UIWeaponInfo, since Add is
    /// called on them directly.
    /// </summary>
    static UIWeaponInfo WeaponInfo(Transform parent, string name, int sliders = 0)
    {
        var w = Make.UI(name, parent).AddComponent<UIWeaponInfo>();
        Make.Set(w, "imgBorder", Make.Image(w.transform, "Border"));
        // This reads back the imgBorder field set one line above, so the two lines must stay in
        // this order.
        Make.Set(w, "animBorder", Make.Get<Image>(w, "imgBorder").gameObject.AddComponent<Animator>());
        Make.AddTo(w, "listTxtInput", Make.Tmp(w.transform, "Input"));
        var infoParent = Make.UI("Info", w.transform);
        Make.Set(w, "weaponInfoParent", infoParent);
        Make.Set(w, "imgWeaponIcon", Make.Image(infoParent.transform, "Icon"));
        Make.Set(w, "txtAmmo", Make.Tmp(infoParent.transform, "Ammo"));
        Make.Set(w, "hasAmmoCount", true);
        for (int i = 0; i < sliders; i++)
        {
            w.listSliders.Add(Make.Slider(infoParent.transform, "Slider" + i, 100));
            w.listSliderLines.Add(Make.UI("SliderLine" + i, infoParent.transform));
        }
        Make.Set(w, "imgSliderFill", Make.Image(infoParent.transform, "SliderFill"));
        // Four custom sprites are named after the slot, for example Main_Custom0 to Main_Custom3.
        for (int i = 0; i < 4; i++) Make.AddTo(w, "listCustomSprites", Make.Sprite(name + "_Custom" + i));
        var icons = Make.Get<PickupTypes_Sprite_Dictionary>(w, "dicPickupSprites");
        // The icon dictionary gets one sprite per PickupTypes value, for example Icon_Health for
        // PickupTypes.Health.
        foreach (PickupTypes p in Enum.GetValues(typeof(PickupTypes))) icons[p] = Make.Sprite("Icon_" + p);
        return w;
    }

    static UI_WeaponInfoHolder WeaponInfoHolder(Transform parent)
    {
        var h = Make.UI("WeaponInfo", parent).AddComponent<UI_WeaponInfoHolder>();
        Make.Set(h, "imgBar", Make.Image(h.transform, "Bar"));
        // Five slots share one builder. Only Main and Secondary get a slider.
        h.weaponInfo_Main = WeaponInfo(h.transform, "Main", 1);
        h.weaponInfo_Secondary = WeaponInfo(h.transform, "Secondary", 1);
        h.weaponInfo_Hammer = WeaponInfo(h.transform, "Hammer");
        h.weaponInfo_Shield = WeaponInfo(h.transform, "Shield");
        h.weaponInfo_Disguise = WeaponInfo(h.transform, "Disguise");
        return h;
    }

    static UI_WeaponInfoHolder_Anomaly WeaponInfoHolderAnomaly(Transform parent)
    {
        var h = Make.UI("WeaponInfo_Anomaly", parent).AddComponent<UI_WeaponInfoHolder_Anomaly>();
        Make.Set(h, "imgBar", Make.Image(h.transform, "Bar"));
        Make.Set(h, "inputHolder", Make.UI("InputHolder", h.transform));
        // The same three anomaly power keys are used in Player, where ShieldAttackController gets
        // a bar maximum of 100 for each. Each key's slot is named after it, for example
        // AnomalyPower_Gravity.
        foreach (var key in new[] { SaveData_Equipment_Key.AnomalyPower_Gravity, SaveData_Equipment_Key.AnomalyPower_Wrestler, SaveData_Equipment_Key.AnomalyPower_Coin })
            h.list_WeaponInfos[key] = WeaponInfo(h.transform, key.ToString(), 1);
        return h;
    }

    static UI_ItemPopup ItemPopup(Transform parent)
    {
        var p = Make.UI("ItemPopup", parent).AddComponent<UI_ItemPopup>();
        // Everything in the popup sits under an inactive holder, which is kept as uiHolder.
        var holder = Make.UI("Holder", p.transform, false);
        Make.Set(p, "uiHolder", holder);
        var packs = Make.UI("HealthPacks", holder.transform);
        Make.Set(p, "healthPacksParent", packs);
        // Four health-pack images, with the empty and full sprites set at the end of the method.
        for (int i = 0; i < 4; i++) Make.AddTo(p, "listImgHealthPacks", Make.Image(packs.transform, "HealthPack" + i));
        Make.Set(p, "imgIcon", Make.Image(holder.transform, "Icon"));
        Make.Set(p, "videoPlayer", Make.Obj("Video", holder.transform).AddComponent<VideoPlayer>());
        Make.Set(p, "rawImgVideo", Make.Child<RawImage>(holder.transform, "VideoImage"));
        Make.Set(p, "txtItem_Header", Make.TermText(holder.transform, "Header"));
        Make.Set(p, "txtItem_Desc", Make.TermText(holder.transform, "Desc"));
        Make.Set(p, "txtItem_Confirm", Make.TextItem(holder.transform, "Confirm"));
        Make.Set(p, "spriteHealthEmpty", Make.Sprite("HealthEmpty"));
        Make.Set(p, "spriteHealthFull", Make.Sprite("HealthFull"));
        return p;
    }

    /// <summary>The pause menu (with its settings menu) and the upgrade menu under UIMenuParent.</summary>
    static UIMenuParent MenuParent(Transform parent, UIController ui)
    {
        // UIMenuParent holds the pause menu and the upgrade menu as its two public fields.
        var mp = Make.UI("MenuParent", parent).AddComponent<UIMenuParent>();

        var pauseObj = Make.UI("PauseMenu", mp.transform);
        var pause = pauseObj.AddComponent<UIPauseMenu>();
        pause.uiController = ui;
        pause.menuType = MenuType.Main;
        // The pause holder is made inactive, as are the upgrade menu's holder and the popup's
        // holder.
        var holder = Make.UI("Holder", pauseObj.transform, false);
        Make.Set(pause, "uiHolder", holder);
        // A one-column group. Its five items follow in the order the list shows them: resume
        // (which calls Toggle), settings, restart, main menu and quit.
        var g = Group(holder.transform, "Group_Pause", pause, UI_NavigationType.OneColumn);
        Item(g, "PAUSE_RESUME", pause.Toggle);
        Item(g, "PAUSE_SETTINGS", pause.Btn_Settings);
        Item(g, "PAUSE_RESTART", pause.Btn_RestartLvl);
        Item(g, "PAUSE_MAINMENU", pause.Btn_QuitToMainMenu);
        Item(g, "PAUSE_QUIT", pause.Btn_Quit);
        // The pause menu's current group and its list of groups both start with this one group.
        pause.menuGroup = g;
        pause.list_menuGroup.Add(g);
        // The settings menu is given the controller through the callback, then linked to the pause
        // menu both ways on the next two lines.
        var settings = SettingsMenu(mp.transform, s => s.uiController = ui);
        Make.Set(settings, "pauseMenu", pause);
        Make.Set(pause, "settingsMenu", settings);
        mp.pauseMenu = pause;

        mp.upgradeMenu = UpgradeMenu(mp.transform, ui);
        return mp;
    }

    // ---- the upgrade shop ----

    /// <summary>
    /// The upgrade shop: tab 0 the player's upgrades in tier columns (left/right between columns,
    /// up/down in a column; hold confirm to buy), tab 1 the skills and equipment.
    /// </summary>
    static UIUpgradeMenu UpgradeMenu(Transform parent, UIController ui)
    {
        // Builds the shop. The tab 0 grid is four tier columns with 3, 3, 3 and 4 upgrades. The
        // tab 1 grid is three columns of one equipment and two upgrades each.
        var go = Make.UI("UpgradeMenu", parent);
        var m = go.AddComponent<UIUpgradeMenu>();
        m.uiController = ui;
        m.menuType = MenuType.Upgrade;
        m.iconQuestionMark = Make.Sprite("QuestionMark");
        m.spriteCoin = Make.Sprite("Coin");
        m.spriteEmotionPositive = Make.Sprite("EmotionPositive");
        m.spriteEmotionNegative = Make.Sprite("EmotionNegative");
        var holder = Make.UI("Holder", go.transform, false);
        Make.Set(m, "uiHolder", holder);
        var h = holder.transform;
        // The large preview tile uses the Empty type and key and tier 0, and is made as a new
        // child named ItemBig, since no existing object is passed.
        Make.Set(m, "upgradeItemBig", UpgradeItem(h, "ItemBig", m, UpgradeItemType.Empty, SaveData_Equipment_Key.Empty, 0));
        Make.Set(m, "txtDesc", Make.TermText(h, "Desc"));
        var buy = Make.UI("Buy", h);
        Make.Set(m, "buyParent", buy);
        var cost = Make.UI("Cost", buy.transform);
        Make.Set(m, "costParent", cost);
        Make.Set(m, "txtCost", Make.TextItem(cost.transform, "Cost"));
        Make.Set(m, "imgCurrency", Make.Image(cost.transform, "Currency"));
        // sliderBuy is also the confirm slider of the player group below, so holding confirm fills
        // the same slider that sits under the buy parent.
        var sliderBuy = Make.Slider(buy.transform, "SliderBuy", 100);
        Make.Set(m, "sliderBuy", sliderBuy);
        Make.Set(m, "txtBuyFromMerchant", Make.TextItem(h, "BuyFromMerchant"));

        // tab 0: tiers 1 to 4, unlocked by 0, 1, 2 and 4 counted upgrades (SaveData_Upgrade.IsUpgradeUnlocked)
        var player = Group(h, "Group_Player", m, UI_NavigationType.LeftToRight);
        // Only the player group holds to confirm. The skills group sets confirmDeactiveOnMenu
        // instead.
        Make.Set(player, "confirmHold", true);
        Make.Set(player, "sliderConfirm", sliderBuy);
        Make.Set(player, "sliderConfirm_Bg", Make.Image(buy.transform, "SliderBuy_Bg"));
        Make.Set(player, "sliderConfirm_Text", Make.TextItem(buy.transform, "SliderBuy_Text"));
        // Moving in either group calls OnHoverItemChanged on the menu.
        Make.Get<UnityEvent>(player, "event_OnMove").AddListener(m.OnHoverItemChanged);
        // The listener captures sliderBuy, the same slider set as sliderConfirm above.
        Make.Get<UnityEvent>(player, "event_ConfirmHoldUpdate").AddListener(() => m.ConfirmSliderValue_Update(sliderBuy));
        var columns = Make.UI("Columns", h).AddComponent<UIUpgradeColumnParent>();
        // The column parent links back to the player group, whose rows the columns match.
        columns.menuGroup = player;
        Make.Set(m, "upgradeColumnParent", columns);
        var tiers = new[]
        {
            new[] { UpgradeItemType.Health, UpgradeItemType.Melee_Damage, UpgradeItemType.RangedWeapon_Damage },
            new[] { UpgradeItemType.RangedWeapon_ClipSize, UpgradeItemType.Pistol_Poison, UpgradeItemType.Coin_DropMultiplier },
            new[] { UpgradeItemType.Boomerang_Cooldown, UpgradeItemType.Shield_Parry_Damage, UpgradeItemType.AmmoDropChance },
            new[] { UpgradeItemType.Critical_Melee, UpgradeItemType.Critical_Ranged, UpgradeItemType.Emotion_Coin, UpgradeItemType.Emotion_HealthPiece },
        };
        // unlockCounts is read at tier - 1, so it needs at least as many entries as tiers. A fifth
        // tier without a fifth count would throw IndexOutOfRangeException.
        int[] unlockCounts = { 0, 1, 2, 4 };
        // Each pass makes one column object and one grid row. For tier 3, for example:
        // unlockCounts[2] is 2, menuColumnStartIndex is 2, and the row holds tiers[2]. Column k
        // and row k therefore line up.
        for (int tier = 1; tier <= tiers.Length; tier++)
        {
            var col = Make.UI("Tier" + tier, columns.transform).AddComponent<UIUpgradeColumn>();
            col.tierLvl = tier;
            col.upgradeUnlockCount = unlockCounts[tier - 1];
            col.menuColumnStartIndex = tier - 1;
            Make.Set(col, "columnParent", columns);
            Make.Set(col, "txtTierLvl", Make.TextItem(col.transform, "Tier"));
            Make.Set(col, "txtLockState", Make.TextItem(col.transform, "LockState"));
            Make.Set(col, "imgLocked", Make.Image(col.transform, "Locked"));
            Make.AddTo(columns, "listUpgradeColumns", col);
            // Passing null as the equipment means the tab 0 rows hold upgrades only.
            player.listMenuItems_Multiple.Add(UpgradeRow(player, m, tiers[tier - 1], null, tier));
        }

        // tab 1: each column an equipment and the upgrades that build on it
        var skills = Group(h, "Group_Skills", m, UI_NavigationType.LeftToRight, false);
        // Unlike the player group, the skills group does not hold to confirm.
        Make.Set(skills, "confirmDeactiveOnMenu", true);
        Make.Get<UnityEvent>(skills, "event_OnMove").AddListener(m.OnHoverItemChanged);
        // Three columns, all at tier 1: shield, hammer and boomerang. Each equipment tile comes
        // first, with its two upgrades below it.
        skills.listMenuItems_Multiple.Add(UpgradeRow(skills, m, new[] { UpgradeItemType.Shield_Parry_Electric, UpgradeItemType.Shield_Parry_Poison }, SaveData_Equipment_Key.Shield, 1));
        skills.listMenuItems_Multiple.Add(UpgradeRow(skills, m, new[] { UpgradeItemType.PoisonGas_OnHammerLaunch, UpgradeItemType.AB_HammerDamage }, SaveData_Equipment_Key.Hammer, 1));
        skills.listMenuItems_Multiple.Add(UpgradeRow(skills, m, new[] { UpgradeItemType.Boomerang_Cooldown_2, UpgradeItemType.Boomerang_ElectricSize }, SaveData_Equipment_Key.Boomerang, 1));

        // The player group is the starting group and comes first in list_menuGroup.
        m.menuGroup = player;
        m.list_menuGroup.Add(player);
        m.list_menuGroup.Add(skills);

        // Each tab names its own group first and the other group second.
        m.menuTabs = Tabs(h, m, ("TAB_PLAYER", player.gameObject, skills.gameObject, null), ("TAB_SKILLS", skills.gameObject, player.gameObject, null));
        return m;
    }

    /// <summary>One column of shop items (an equipment first when given), as a row of the group's grid.</summary>
    static UIMenuGroup.UIMenuItems UpgradeRow(UIMenuGroup g, UIUpgradeMenu m, UpgradeItemType[] types, SaveData_Equipment_Key? equipment, int tier)
    {
        // The list is created here so that the Add calls below have something to add to.
        var row = new UIMenuGroup.UIMenuItems { listMenuItems = new List<UIMenuItem>() };
        // When an equipment key is given, its tile is the first in the column. For example, Shield
        // gives Shield, then Shield_Parry_Electric, then Shield_Parry_Poison.
        if (equipment != null)
            row.listMenuItems.Add(ShopItem(g, m, UpgradeItemType.Equipment, equipment.Value, tier));
        foreach (var type in types)
            row.listMenuItems.Add(ShopItem(g, m, type, SaveData_Equipment_Key.Empty, tier));
        return row;
    }

    static UIMenuItem ShopItem(UIMenuGroup g, UIUpgradeMenu m, UpgradeItemType type, SaveData_Equipment_Key equipment, int tier)
    {
        // An equipment tile is named after its key, any other tile after its upgrade type.
        var item = Item(g, type == UpgradeItemType.Equipment ? equipment.ToString() : type.ToString());
        // The item is removed from the group's flat listMenuItems, so it is reached only through
        // the row that UpgradeRow adds to listMenuItems_Multiple. Remove returns false and changes
        // nothing if the item is not in that list.
        g.listMenuItems.Remove(item);
        // The tile is built on the menu item's own object, so the name UpgradeItem is never used
        // for it: the on ?? branch only creates a child when on is null.
        var u = UpgradeItem(item.transform, "UpgradeItem", m, type, equipment, tier, item.gameObject);
        // Confirming the menu item calls BuyUpgrade on the tile built on that same object.
        Make.Get<UnityEvent>(item, "event_Confirm").AddListener(u.BuyUpgrade);
        return item;
    }

    /// <summary>A shop tile: frame (animated), active mark, icon, fill slider, name and count.</summary>
    static UIUpgradeItem UpgradeItem(Transform parent, string name, UIUpgradeMenu m, UpgradeItemType type, SaveData_Equipment_Key equipment, int tier, GameObject on = null)
    {
        // When on is null, a new child named name is created under parent. When it is given, that
        // object is used and parent is ignored.
        var go = on ?? Make.UI(name, parent);
        var u = go.AddComponent<UIUpgradeItem>();
        u.upgradeItemType = type;
        u.equipmentItemType = equipment;
        u.tierLvl = tier;
        u.parentMenu = m;
        var t = go.transform;
        // Each of these children hangs under the tile's own transform. The frame and the fill also
        // get an Animator or a slider.
        Make.Set(u, "txtName", Make.TextItem(t, "Name"));
        var frame = Make.Image(t, "Frame");
        frame.gameObject.AddComponent<Animator>();
        Make.Set(u, "imgFrame", frame);
        Make.Set(u, "imgActive", Make.Image(t, "Active"));
        Make.Set(u, "imgIcon", Make.Image(t, "Icon"));
        Make.Set(u, "sliderFill", Make.Slider(t, "Fill", 100));
        Make.Set(u, "sliderFill_Img", Make.Image(t, "FillImg"));
        Make.Set(u, "txtCount", Make.TextItem(t, "Count"));
        return u;
    }

    // ---- the world canvas ----

    static void WorldCanvas()
    {
        // The world-space canvas, tagged WorldCanvas, with one child Layer that UIControllerWorld
        // is given as transformLayer.
        var go = Make.UI("WorldCanvas", null);
        go.tag = "WorldCanvas";
        go.AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;
        go.AddComponent<UIControllerWorld>().transformLayer = Make.UI("Layer", go.transform).transform;
    }

    // ---- the ground ----

    static void Floor()
    {
        // The floor is on the wall layer, the only layer in the player's ground mask.
        var floor = Make.Obj("Floor", null, "Wall", LayerWall);
        // With its centre at y -1.6 and a height of 1, the floor's top is at -1.1. That is the
        // player's feet line and the height of its ground check.
        floor.transform.position = new Vector3(50, -1.6f, 0);
        floor.AddComponent<BoxCollider2D>().size = new Vector2(200, 1);
        floor.AddComponent<SpriteRenderer>().sprite = Make.Sprite("Floor");
        // 0.5 is half the collider's height: -1.6 + 0.5 = -1.1, the floor's top.
        Make.Set(floor.AddComponent<Ground>(), "groundPosY_Diff", 0.5f);
    }

    // ---- the player ----

    static Player Player(Vector3 pos, HealthWarningEffect healthWarning)
    {
        var go = Make.Obj("Player", null, "Player", LayerPlayer);
        go.transform.position = pos;
        var t = go.transform;
        var body = go.AddComponent<Rigidbody2D>();
        // Gravity scale 3, with rotation frozen, so collisions push the body but never tip it
        // over.
        body.gravityScale = 3;
        body.constraints = RigidbodyConstraints2D.FreezeRotation;
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        go.AddComponent<Keycard_Pocket>();
        go.AddComponent<EffectOnChar>();
        go.AddComponent<Weight>();
        var cc = go.AddComponent<CharacterController2D>();
        var pAnim = go.AddComponent<PlayerAnimation>();
        var p = go.AddComponent<Player>();
        go.AddComponent<PlayerSound>();

        // the body, 2.2 tall from the feet at -1.1: its lower part, and the upper part that a crouch turns off
        p.coll = go.AddComponent<BoxCollider2D>();
        // The colliders stack without a gap. coll spans -0.5 ± 0.6, that is -1.1 to 0.1. collUp
        // spans 0.6 ± 0.5, that is 0.1 to 1.1. The circle's bottom is at -0.8 - 0.3 = -1.1.
        p.coll.size = new Vector2(0.6f, 1.2f);
        p.coll.offset = new Vector2(0, -0.5f);
        p.collUp = go.AddComponent<BoxCollider2D>();
        p.collUp.size = new Vector2(0.6f, 1f);
        p.collUp.offset = new Vector2(0, 0.6f);
        p.collDown = go.AddComponent<CircleCollider2D>();
        p.collDown.radius = 0.3f;
        p.collDown.offset = new Vector2(0, -0.8f);
        var colored = Make.Obj("ColoredSprite", t);
        p.sColoredRenderer = colored.AddComponent<SpriteRenderer>();
        colored.AddComponent<Shake>();
        p.effectHammer1 = Make.Obj("EffectHammer1", t);
        // The hammer effect is off until something turns it on.
        p.effectHammer1.SetActive(false);
        p.playerSprite = Make.Sprite("PlayerIdle");
        Make.Set(p, "healthWarningEffect", healthWarning);
        // leaving a moving platform: the exit delay, and how fast its carried speed fades per step
        p.movingPlatformExitTime = 0.1f;
        p.movingPlatformMovementVelocityDecreaseOverTime = 0.1f;
        // Three guns, with clips of 12, 6 and 6 rounds.
        Make.Set(p, "gunPistol", Gun(t, "Pistol", BulletTypes.Pistol, 12));
        Make.Set(p, "gunShotgun", Gun(t, "Shotgun", BulletTypes.Shotgun, 6));
        Make.Set(p, "gunRevolver", Gun(t, "Revolver", BulletTypes.Revolver, 6));

        cc.m_JumpForce = 900;
        cc.m_Jump2Force = 800;
        Make.Set(cc, "m_JumpForceIncreaseOverTime", 0.9f);
        Make.Set(cc, "m_JumpForceIncreaseOverTime_Falling", 0.5f);
        Make.Set(cc, "m_AirControl", true);
        // A layer mask with only bit 15 set, so only wall-layer colliders count as ground: the
        // floor, the door and the door's wall trigger.
        cc.m_WhatIsGround = 1 << LayerWall;
        var groundCheck = Make.Obj("GroundCheck", t);
        // The ground check sits at the bottom of the colliders, -1.1 below the player's centre.
        groundCheck.transform.localPosition = new Vector3(0, -1.1f, 0);
        Box<BoxCollider2D>(groundCheck, new Vector2(0.5f, 0.1f));   // a thin box under the feet, narrower than the body
        Make.Set(groundCheck.AddComponent<GroundCheck>(), "player", true);
        cc.m_GroundCheck = groundCheck.transform;
        var ceiling = Make.Obj("CeilingCheck", t);
        // The ceiling check is at 0.9, inside the top of collUp (1.1).
        ceiling.transform.localPosition = new Vector3(0, 0.9f, 0);
        cc.m_CeilingCheck = ceiling.AddComponent<BoxCollider2D>();
        cc.m_CeilingCheck.isTrigger = true;
        // Landing calls the land effect on the PlayerAnimation added earlier.
        cc.OnLandEvent.AddListener(pAnim.LandEffect);
        Make.Set(pAnim, "vacuumAnimCurve", AnimationCurve.Linear(0, 0, 1, 1));

        // The player trigger sits on layer 25 with two boxes, set as colUp and colDown.
        var trigger = Make.Obj("PlayerTrigger", t, "PlayerTrigger", LayerPlayerTrigger);
        var pt = trigger.AddComponent<PlayerTrigger>();
        Make.Set(pt, "colUp", trigger.AddComponent<BoxCollider2D>());
        Make.Set(pt, "colDown", trigger.AddComponent<BoxCollider2D>());
        // This must run after both boxes are added. GetComponents only sees the colliders on this
        // trigger object.
        foreach (var c in trigger.GetComponents<BoxCollider2D>()) c.isTrigger = true;
        var side = Make.Obj("PlayerSide", t);
        side.AddComponent<BoxCollider2D>().isTrigger = true;
        side.AddComponent<PlayerSide>();

        // The shield is on layer 28, with a trigger box and a renderer on the same object.
        var shieldObj = Make.Obj("Shield", t, null, LayerShield);
        shieldObj.AddComponent<BoxCollider2D>().isTrigger = true;
        var shield = shieldObj.AddComponent<Shield>();
        Make.Set(shield, "sRenderer", shieldObj.AddComponent<SpriteRenderer>());
        shield.parryEffect = Make.Obj("ParryEffect", shieldObj.transform);
        shield.parryEffectTime = 0.2f;
        // a parry's bite out of the enemy's stamina (100): a few parries in a row stun it
        shield.staminaDamage = 50;
        // Half a second of cooldown on the shield.
        Make.Set(shield, "shieldCooldown", 0.5f);

        var meleeObj = Make.Obj("Melee", t, "PlayerMelee");
        var meleeBox = meleeObj.AddComponent<BoxCollider2D>();
        meleeBox.isTrigger = true;
        // the swing's reach: in front of the body
        meleeBox.offset = new Vector2(0.9f, 0.2f);
        meleeBox.size = new Vector2(1.4f, 1.4f);
        var melee = meleeObj.AddComponent<Melee>();
        // the finishers are combos of their own (their texts: COMBO_PunchThree, COMBO_HammerFinisher)
        foreach (var attack in new[] { "melee", "melee2", "melee3", "melee_jump", "melee_dodge_followup", "hammer", "hammer2", "hammer3", "hammer_smash" })
            Make.Get<List<Melee.MeleeAttackDetail>>(melee, "listAttackDetails").Add(new Melee.MeleeAttackDetail
            { attackType = attack, damage = attack.StartsWith("hammer") ? 30 : 10, forceUnit = new Vector2(1, 0.5f),
              comboType = attack == "melee3" ? ComboType.PunchThree : attack == "hammer3" ? ComboType.HammerFinisher : ComboType.Normal });
        Make.Get<Melee.MeleeAttackDetail>(melee, "defaultAttackDetail").damage = 10;
        // The melee object stays off until an attack turns it on.
        meleeObj.SetActive(false);

        // The bar for each of the three anomaly powers tops out at 100. Actions add 10, damage
        // taken adds 20, and the combo multiplier is 0.5.
        var sac = Make.Obj("ShieldAttackController", t).AddComponent<ShieldAttackController>();
        foreach (var key in new[] { SaveData_Equipment_Key.AnomalyPower_Gravity, SaveData_Equipment_Key.AnomalyPower_Wrestler, SaveData_Equipment_Key.AnomalyPower_Coin })
            Make.Get<Equipment_Float_Dictionary>(sac, "list_BarMaxValue")[key] = 100;
        Make.Set(sac, "barFillValue_Action", 10f);
        Make.Set(sac, "barFillValue_TakeDamage", 20f);
        Make.Set(sac, "barFillMultiplier_Combo", 0.5f);

        var canvas = Make.UI("PlayerCanvas", t).AddComponent<PlayerCanvas>();
        Make.Set(canvas, "effectText", Make.Text(canvas.transform, "Effect"));
        // The dialogue parent and the phone's holder start inactive.
        canvas.dialogueParent = Make.UI("Dialogue", canvas.transform, false);
        canvas.dialogueText = Make.Tmp(canvas.dialogueParent.transform, "Text");
        canvas.ammoTxt = Make.Text(canvas.transform, "Ammo");
        Make.Set(canvas, "animParry", Make.Animator(canvas.transform, "Parry"));
        var phone = Make.UI("HologramPhone", canvas.transform).AddComponent<UIHologramPhone>();
        var phoneHolder = Make.UI("Holder", phone.transform, false);
        Make.Set(phone, "holder", phoneHolder);
        phone.dialogueParent = DialogueParent(Make.UI("Dialogue", phoneHolder.transform, false));
        Make.Set(phone, "imgPortrait", Make.Image(phoneHolder.transform, "Portrait", false));
        // The Sidekick key matches the phoneSpeaker that CinematicTrigger sets, so the phone can
        // find a portrait for the trigger's speaker.
        Make.Get<StringSpriteDictionary>(phone, "dicSpeakerSprite")["Sidekick"] = Make.Sprite("Portrait_Sidekick");

        Make.Obj("DodgeAttack", t).AddComponent<DodgeAttackController>();
        Make.Obj("Boomerang", t).AddComponent<BoomerangController>();
        // the hammer's and the powers' area attacks: the finisher effects, and the electric field
        // that surrounds the player in a hammer smash's flight (off until then)
        var area = Make.Obj("AreaAttack", t).AddComponent<PlayerAreaAttack>();
        Make.Set(area, "player", p);
        Make.Set(area, "damage", 20f);
        var electric = Make.Obj("Electric", area.transform);
        electric.AddComponent<BoxCollider2D>().isTrigger = true;
        // A 2 by 2 box around the player's centre.
        electric.GetComponent<BoxCollider2D>().size = new Vector2(2, 2);
        electric.AddComponent<SpriteRenderer>();
        electric.AddComponent<Animator>();
        var field = electric.AddComponent<ElectrifiedObj>();
        // The field is marked active while its object is switched off below, so it works as soon
        // as the object is shown.
        field.active = true;
        Make.Set(field, "damage", 20f);
        Make.Set(field, "light", Make.Obj("Light", electric.transform).AddComponent<Light>());
        Make.Set(field, "animDeactiveSprite", Make.Obj("DeactiveSprite", electric.transform).AddComponent<SpriteRenderer>());
        electric.SetActive(false);
        Make.Set(area, "electrifiedObj", field);
        var range = Make.Obj("MeleeRange", t);
        range.AddComponent<BoxCollider2D>().isTrigger = true;
        range.AddComponent<MeleeRange>();
        // The head and feet markers at x 0 match the player's start at the origin. Each enemy
        // passes its own pos.x for these.
        var parts = Make.Obj("BodyParts", t).AddComponent<BodyParts>();
        Make.Set(parts, "head", Marker("Head", parts.transform, new Vector2(0, 0.8f)).transform);
        Make.Set(parts, "feet", Marker("Feet", parts.transform, new Vector2(0, -0.8f)).transform);
        Make.Obj("Sound", t).AddComponent<SoundParent>();
        Make.Obj("ReflectionConnection", t).AddComponent<ReflectionConnection>();
        return p;
    }

    static Gun Gun(Transform parent, string name, BulletTypes bullet, int clip)
    {
        // Names the object Gun_ plus the given name, for example Gun_Pistol.
        var gun = Make.Obj("Gun_" + name, parent).AddComponent<Gun>();
        Make.Set(gun, "bulletType", bullet);
        Make.Set(gun, "clipSize", clip);
        // Every gun is tied to the same clip-size upgrade, RangedWeapon_ClipSize from the shop's
        // tier 2.
        Make.Set(gun, "upgradeItemType", UpgradeItemType.RangedWeapon_ClipSize);
        // All three guns share a fire rate of 0.2 and the same shake.
        gun.rateOfFire = 0.2f;
        gun.shakeAmount = 0.1f;
        gun.shakeDuration = 0.1f;
        // A muzzle and a light animator for normal shots, plus a second pair for combo shots.
        Make.Set(gun, "muzzleObj", Make.Obj("Muzzle", gun.transform));
        Make.Set(gun, "animLight", Make.Obj("Light", gun.transform).AddComponent<Animator>());
        Make.Set(gun, "muzzleObj_Combo", Make.Obj("Muzzle_Combo", gun.transform));
        Make.Set(gun, "animLight_Combo", Make.Obj("Light_Combo", gun.transform).AddComponent<Animator>());
        return gun;
    }

    // ---- enemies ----

    static Enemy[] Enemies(float[] xs)
    {
        // One controller object for all enemies, with a merge controller and an enemy controller.
        var ec = Make.Obj("EnemyController");
        ec.AddComponent<EnemyMergeController>();
        ec.AddComponent<EnemyController>();
        // One enemy per x position, in the order given, so es[1] is the enemy at x 16.
        var es = Array.ConvertAll(xs, x => Enemy(new Vector3(x, 0, 0)));
        DodgesAndTalks(es[1]);
        return es;
    }

    /// <summary>An enemy that may dodge back after its swing or a hit taken, and remarks on the hits it takes.</summary>
    static void DodgesAndTalks(Enemy e)
    {
        // This needs the enemy already built by Enemy: it changes listAttackDetail[0], the single
        // melee detail, and eCanvas.
        e.dodgingEnemy = true;
        e.dodgeDistanceMaxCool = 15;   // physics steps of the slide
        Make.Set(e, "dodgeDecreaseOverTime", 0.9f);
        Make.Set(e, "dodgingEnemy_AfterHit", true);
        Make.Set(e, "canDodgeBack_AfterHit", true);
        // The same 50 is used for the dodge after a hit and for the dodge after the melee swing.
        Make.Set(e, "dodgeRandomValue_AfterHit", 50f);
        e.attackController.listAttackDetail[0].canDodgeBack = true;
        e.attackController.listAttackDetail[0].dodgeRandomValue = 50;
        e.eCanvas.talkRandomly = true;
        Make.Set(e.eCanvas, "dialogueTime", 2f);
        Make.Set(e.eCanvas, "meleeDamageDialogueChance", 50f);
        Make.Set(e.eCanvas, "bulletDamageDialogueChance", 50f);
        // each punch or swing taken may bring the melee remark
        var remark = new Enemy.TakeHitTrigger { attackType = AttackType.Melee, onLoop = true, hitCountReq = 1, triggerEvent = new UnityEvent() };
        remark.triggerEvent.AddListener(e.eCanvas.TakeDamageMeleeEffect);
        e.listTakeHitTrigger.Add(remark);
    }

    /// <summary>A melee enemy: the body with its parts (sprite and animation, trigger, eye, sides, ground check, melee, canvas, sound).</summary>
    public static Enemy Enemy(Vector3 pos)
    {
        // The enemy is on layer 11, and its trigger child on 26.
        var go = Make.Obj("Enemy", null, "Enemy", LayerEnemy);
        go.transform.position = pos;
        // A scale of -1 mirrors the children in world space as well. At x 10 the melee box's
        // offset of 0.9 lands at 9.1, the back dodge check at 11.5 and the front one at 8.5.
        go.transform.localScale = new Vector3(-1, 1, 1);
        var t = go.transform;
        var body = go.AddComponent<Rigidbody2D>();
        body.gravityScale = 3;   // as heavy as the player: a parry's push lifts it briefly
        body.constraints = RigidbodyConstraints2D.FreezeRotation;
        go.AddComponent<EffectOnChar>();
        var e = go.AddComponent<Enemy>();
        var attack = go.AddComponent<EnemyAttackController>();
        attack.canAttack = true;
        // Only one attack detail, melee. Its collections are created empty so that code reading
        // them finds lists rather than null.
        attack.listAttackDetail.Add(new EnemyAttackDetail
        {
            attackID = "melee", attackType = AttackType.Melee, meleeDamage = 10, blockableMelee = true,
            attackRange = new Vector2(1.5f, 2f), attackPreparationTime = new Vector2(0.3f, 0.5f), attackPreparationAnimMultiplier = 1,
            attackRecoverTime = new Vector2(0.5f, 1f), comboList = new List<EnemyComboDetail>(),
            animCurve_JumpAttackPosX = AnimationCurve.Linear(0, 0, 1, 1), animCurve_JumpAttackPosY = AnimationCurve.Linear(0, 0, 1, 1),
            listJumpAnimEvents = new List<EnemyAttackDetail.AnimationTimedEvent>(), eventBeforeAttack = new UnityEvent(),
        });
        e.attackController = attack;
        e.level = 1;
        e.healthMin = 0;
        e.healthMax = 100;
        // Health starts full, at 100 of 100, with 0 as the floor.
        e.health = 100;
        e.stunMaxHealth = 100;
        e.stunHealth = 100;
        // stamina comes back by this much each physics step: a stun from 0 wears off in 8 s
        e.stunIncreaseSpeed = 0.25f;
        e.controlEnabled = true;
        e.canMove = true;
        e.canRoam = true;
        e.roaming = true;
        e.canRun = true;
        // Run 4, walk 2, roaming between 1 and 2.
        e.runSpeed = 4;
        Make.Set(e, "walkSpeed", 2f);
        Make.Set(e, "roamSpeedRange", new Vector2(1, 2));
        Make.Set(e, "recoverFromHitTime", 0.5f);
        Make.Set(e, "recoverFromShieldTime", 0.5f);
        e.dropCoin = true;
        e.slideSpeed = 5;
        e.speakerID = "ENEMY";
        e.col = go.AddComponent<BoxCollider2D>();
        // The collider is centred on the body, so it spans y -1.1 to 1.1. Its bottom sits on the
        // floor's top when the enemy stands at y 0.
        e.col.size = new Vector2(0.6f, 2.2f);

        var sprite = Make.Obj("Sprite", t);
        e.sRenderer = sprite.AddComponent<SpriteRenderer>();
        e.anim = sprite.AddComponent<Animator>();
        var poison = Make.Obj("EffectPoison", sprite.transform);
        // The poison effect starts off. EnemyAnimation is given its EffectAnimation.
        poison.SetActive(false);
        Make.Set(sprite.AddComponent<EnemyAnimation>(), "effectPoison", poison.AddComponent<EffectAnimation>());
        e.sColoredRenderer = Make.Obj("ColoredSprite", sprite.transform).AddComponent<SpriteRenderer>();
        e.shakeScript = sprite.AddComponent<Shake>();

        e.triggerObj = Make.Obj("Trigger", t, "EnemyTrigger", LayerEnemyTrigger);
        e.triggerObjCol = e.triggerObj.AddComponent<BoxCollider2D>();
        e.triggerObjCol.isTrigger = true;
        e.eTrigger = e.triggerObj.AddComponent<EnemyTrigger>();

        var eye = Make.Obj("Eye", t);
        eye.AddComponent<BoxCollider2D>().isTrigger = true;
        // The eye box is 12 wide and centred on the enemy, so it reaches 6 to each side. The enemy
        // at x 10 sees from 4 to 16, which does not include the player's start at 0.
        eye.GetComponent<BoxCollider2D>().size = new Vector2(12, 3);
        e.eyeScript = eye.AddComponent<EnemyEye>();
        var side = Make.Obj("Side", t);
        side.AddComponent<BoxCollider2D>().isTrigger = true;
        e.sideScript = side.AddComponent<EnemySide>();
        var ground = Make.Obj("GroundCheck", t);
        // At -0.85 this ground check sits above the collider's bottom (-1.1).
        ground.transform.localPosition = new Vector3(0, -0.85f, 0);
        ground.AddComponent<BoxCollider2D>().isTrigger = true;
        e.groundController = ground.AddComponent<GroundCheck>();

        var shield = Make.Obj("Shield", t);
        shield.AddComponent<SpriteRenderer>();
        e.eShield = shield.AddComponent<EnemyShield>();
        // Each of the four animators sits on its own child, named after the field it fills.
        foreach (var a in new[] { "animMain", "animCrack", "animDamage", "animShieldUI" })
            Make.Set(e.eShield, a, Make.Obj(a, shield.transform).AddComponent<Animator>());
        e.weight = go.AddComponent<Weight>();
        e.dodgeCheckBack = DodgeCheck(t, "DodgeCheckBack", -1.5f);
        e.dodgeCheckFront = DodgeCheck(t, "DodgeCheckFront", 1.5f);

        e.meleeObj = Make.Obj("Melee", t, "EnemyMelee");
        var reach = e.meleeObj.AddComponent<BoxCollider2D>();
        reach.isTrigger = true;
        // the swing's reach: in front of the body, as far as the attack range
        reach.offset = new Vector2(0.9f, 0.2f);
        reach.size = new Vector2(1.4f, 1.4f);
        e.meleeObj.AddComponent<SpriteRenderer>();
        e.meleeObj.AddComponent<EnemyMelee>();
        // The melee object stays off until an attack turns it on.
        e.meleeObj.SetActive(false);

        var parts = Make.Obj("BodyParts", t).AddComponent<BodyParts>();
        Make.Set(parts, "head", Marker("Head", parts.transform, new Vector2(pos.x, 0.8f)).transform);
        Make.Set(parts, "feet", Marker("Feet", parts.transform, new Vector2(pos.x, -0.8f)).transform);
        e.bodyParts = parts;
        e.soundParent = Make.Obj("Sound", t).AddComponent<SoundParent>();
        // The sound script sits on the Sound object and gets both the enemy and that parent.
        e.eSound = e.soundParent.gameObject.AddComponent<EnemySound>();
        Make.Set(e.eSound, "eScript", e);
        Make.Set(e.eSound, "soundParent", e.soundParent);
        // The canvas is built last because EnemyCanvas is given the enemy, and DodgesAndTalks
        // reads e.eCanvas afterwards.
        e.eCanvas = EnemyCanvas(t, e);
        return e;
    }

    static DodgeCheck DodgeCheck(Transform parent, string name, float x)
    {
        var go = Make.Obj(name, parent);
        // The position is local, so the parent's mirrored scale flips it in world space.
        go.transform.localPosition = new Vector3(x, 0, 0);
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        return go.AddComponent<DodgeCheck>();
    }

    static EnemyCanvas EnemyCanvas(Transform parent, Enemy e)
    {
        var c = Make.UI("EnemyCanvas", parent).AddComponent<EnemyCanvas>();
        var t = c.transform;
        Make.Set(c, "enemy", e);
        var rangeInput = c.gameObject.AddComponent<UIMeleeRangeInput>();
        Make.Set(rangeInput, "enemy", e);
        // The melee input text and the effect text are term texts, unlike the Hit and Lvl texts.
        Make.Set(rangeInput, "textItem", Make.TermText(t, "MeleeInput"));
        Make.Set(c, "effectText", Make.TermText(t, "Effect"));
        Make.Set(c, "imgWarning", Make.Image(t, "Warning"));
        Make.Set(c, "imgWarningSmall", Make.Image(t, "WarningSmall"));
        c.imgWarningFill = Make.Image(t, "WarningFill");
        c.imgWarningSmallFill = Make.Image(t, "WarningSmallFill");
        var awareness = Make.Image(t, "Awareness");
        awareness.gameObject.AddComponent<Animator>();
        Make.Set(c, "imgAwareness", awareness);
        var hit = Make.Text(t, "Hit");
        hit.gameObject.AddComponent<Animator>();
        Make.Set(c, "txtHit", hit);
        var dialogue = Make.UI("Dialogue", t, false);
        c.dialogueParent = DialogueParent(dialogue);
        // Of the two bars, only health receives a second 100.
        Make.Set(c, "health", Make.Slider(t, "Health", 100, 100));
        Make.Set(c, "shield", Make.Slider(t, "Shield", 100));
        Make.Set(c, "imgHealth", Make.Image(t, "HealthFill"));
        Make.Set(c, "imgHealthBorder", Make.Image(t, "HealthBorder"));
        Make.Set(c, "txtLvl", Make.Text(t, "Lvl"));
        Make.Set(c, "imgShieldUI", Make.Image(t, "ShieldUI"));
        Make.Set(c, "animShieldUI", Make.Get<Image>(c, "imgShieldUI").gameObject.AddComponent<Animator>());
        Make.Set(c, "healthGainIconAnim", Make.Animator(t, "HealthGainIcon"));
        // the enemy's interact pickup, off here; an alert turns it off
        var talk = Make.Obj("PickupTrigger", t);
        Make.Set(c, "pickupTrigger", Pickup(talk, PickupTypes.Interact));
        talk.SetActive(false);
        return c;
    }

    /// <summary>A speech box: the box, its text (typed by the text animator), the speaker's name and the skip arrow.</summary>
    static UIDialogueParent DialogueParent(GameObject go)
    {
        // Wires a speech box. The typewriter's start and finished events are routed to TextStarted
        // and TextShowed. This is used for the phone and for every enemy canvas.
        var d = go.AddComponent<UIDialogueParent>();
        var box = Make.UI("Box", go.transform);
        Make.Set(d, "dialogueBox", box);
        var text = Make.Tmp(box.transform, "Text");
        Make.Set(d, "dialogueBoxText", text);
        // TextAnimatorPlayer is the Febucci Text Animator typewriter component.
        var typewriter = text.gameObject.AddComponent<Febucci.UI.TextAnimatorPlayer>();
        typewriter.onTypewriterStart.AddListener(d.TextStarted);
        typewriter.onTextShowed.AddListener(d.TextShowed);
        Make.Set(d, "dialogueBoxTextAnim", typewriter);
        Make.Set(d, "dialogueBoxSpeakerTextItem", Make.TextItem(box.transform, "Speaker"));
        Make.Set(d, "arrowSkip", Make.UI("ArrowSkip", box.transform, false));
        return d;
    }

    // ---- checkpoint, pickup, dialogue, chest, door, the merchant (opens the upgrade shop), the shield, the hammer, portal ----

    static void Pieces(SceneController sc, Player player, Enemy[] enemies)
    {
        // A checkpoint controller with a prefab template: a trigger box and a CheckpointTrigger.
        var cpc = Make.Obj("CheckpointController").AddComponent<CheckpointController>();
        var prefabTrigger = Make.Prefab("CheckpointTrigger");
        prefabTrigger.AddComponent<BoxCollider2D>().isTrigger = true;
        prefabTrigger.AddComponent<CheckpointTrigger>();
        Make.Set(cpc, "prefab_CheckpointTrigger", prefabTrigger);
        // One checkpoint is placed at x 22, with its respawn marker at the same point. It is the
        // only entry in listCpTrigger.
        var cp = Make.Obj("CheckpointTrigger", cpc.transform);
        cp.transform.position = new Vector3(22, 0, 0);
        cp.AddComponent<BoxCollider2D>().isTrigger = true;
        var cpt = cp.AddComponent<CheckpointTrigger>();
        Make.Set(cpt, "playerPos", Marker("PlayerPos", cp.transform, new Vector2(22, 0)).transform);
        Make.AddTo(cpc, "listCpTrigger", cpt);
        sc.checkpointController = cpc;

        var pickup = Make.Obj("Pickup_Health");
        pickup.transform.position = new Vector3(4, -0.6f, 0);   // resting on the floor
        Pickup(pickup, PickupTypes.Health);

        // At x 19. The first choice gives positive emotion, the second negative.
        CinematicTrigger("Lvl_Stranger", new Vector3(19, 0, 0), CurrencyType.EmotionPositive, CurrencyType.EmotionNegative);

        var chestObj = Make.Obj("Chest");
        chestObj.transform.position = new Vector3(26, 0, 0);
        var chest = chestObj.AddComponent<Chest>();
        Make.Set(chest, "anim", chestObj.AddComponent<Animator>());
        // The chest is set to Lvl_Metro and rewards a health piece.
        Make.Set(chest, "chestLevelType", ChestLevelType.Lvl_Metro);
        Make.Set(chest, "upgradeType", UpgradeItemType.Health_Piece);
        var chestPickup = Pickup(Make.Obj("ChestPickup", chestObj.transform), PickupTypes.Interact);
        // Interacting with the chest's pickup calls GiveReward on the chest.
        Make.Get<UnityEvent>(chestPickup, "OnTakeFunctions").AddListener(chest.GiveReward);
        Make.Set(chest, "pickup", chestPickup);
        Make.Set(chest, "txtHealthPiece", Make.TextItem(chestObj.transform, "HealthPiece"));
        Make.Set(chest, "txtHealthPieceState", Make.TextItem(chestObj.transform, "HealthPieceState"));

        // The door is on the wall layer, with a 3 by 2 trigger kept as collTrigger.
        var doorObj = Make.Obj("Door", null, "Door", LayerWall);
        doorObj.transform.position = new Vector3(30, 0, 0);
        var door = doorObj.AddComponent<Door>();
        door.automatic = true;
        var doorTrigger = doorObj.AddComponent<BoxCollider2D>();
        doorTrigger.isTrigger = true;
        doorTrigger.size = new Vector2(3, 2);
        Make.Set(door, "collTrigger", doorTrigger);
        doorObj.AddComponent<Animator>();
        // an automatic door blocks with its wall trigger, which DoorOpen hides
        var wallTrigger = Make.Obj("WallTrigger", doorObj.transform, "WallTrigger", LayerWall);
        // The wall trigger has a solid box on the wall layer, so it is also ground for the
        // player's mask.
        wallTrigger.AddComponent<BoxCollider2D>();
        Make.Set(door, "wallTrigger", wallTrigger);

        // left of the start: a ledge to climb, and a platform at head height (to jump on) resting 1 s at each end
        Ledge(new Vector3(-16, 0.4f, 0), new Vector2(2, 3));
        Make.Set(Platform(new Vector3(-13, 1, 0), 2, new Vector2(-13, -9)), "waitTimeBeforeDirectionChange", 1f);

        var merchant = Make.Obj("Merchant");
        merchant.transform.position = new Vector3(-6, 0, 0);
        var shortcut = merchant.AddComponent<UpgradeMenuShortcut>();
        var shop = Pickup(Make.Obj("MerchantPickup", merchant.transform), PickupTypes.Interact);
        // These two settings keep the merchant's pickup usable after each interaction, so the shop
        // can be opened again and again.
        Make.Set(shop, "dontDisableAfterInteract", true);
        Make.Set(shop, "activateAgain", true);
        Make.Get<UnityEvent>(shop, "OnTakeFunctions").AddListener(shortcut.UpgradeUI_Open);

        var shield = Make.Obj("ShieldPickup");
        shield.transform.position = new Vector3(-4.5f, 0, 0);
        // The shield pickup at x -4.5 calls GivePlayerShield on the player passed in.
        Make.Get<UnityEvent>(Pickup(shield, PickupTypes.Interact), "OnTakeFunctions").AddListener(player.GivePlayerShield);

        var hammer = Make.Obj("HammerPickup");
        hammer.transform.position = new Vector3(-3, 0, 0);
        // The hammer pickup at x -3 calls GivePlayerHammer in the same way.
        Make.Get<UnityEvent>(Pickup(hammer, PickupTypes.Interact), "OnTakeFunctions").AddListener(player.GivePlayerHammer);

        var portalObj = Make.Obj("Portal", null, "PortalToNextScene");
        portalObj.transform.position = new Vector3(40, 0, 0);
        portalObj.AddComponent<SpriteRenderer>();
        portalObj.AddComponent<Animator>();
        portalObj.AddComponent<BoxCollider2D>().isTrigger = true;
        var portal = portalObj.AddComponent<Portal>();
        // customSceneIndex is -1, passed by name.
        Make.Set(portal, "customSceneIndex", -1);
        Make.Set(portal, "vacuumAnimCurve", AnimationCurve.Linear(0, 0, 1, 1));
        Make.Set(portal, "neonParent", Make.Obj("Neon", portalObj.transform));
        var portalPickup = Make.Obj("PortalPickup", portalObj.transform);
        // The portal's own interact pickup starts off.
        portalPickup.SetActive(false);
        Make.Set(portal, "pickupTrigger", Pickup(portalPickup, PickupTypes.Interact));
        // the enemies to beat: the last one's death ends the combo (ComboController.autoFinish)
        foreach (var e in enemies) portal.enemyCheckList.Add(e.gameObject);
    }

    /// <summary>A cinematic trigger: its box, the dialogue it starts on the phone, and the emotions of the first two choices of the dialogue's choice node (node 1).</summary>
    public static CinematicTrigger CinematicTrigger(string dialogue, Vector3 pos, CurrencyType choice1, CurrencyType choice2)
    {
        // The object is named after the dialogue, for example CinematicTrigger_Lvl_Stranger.
        var go = Make.Obj("CinematicTrigger_" + dialogue);
        go.transform.position = pos;
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        // VIDE_Assign names the dialogue that the trigger starts.
        go.AddComponent<VIDE_Assign>().assignedDialogue = dialogue;
        var trigger = go.AddComponent<CinematicTrigger>();
        Make.Set(trigger, "allowSkip", true);
        // Sidekick is the key of the portrait set in the player's hologram phone.
        trigger.phoneSpeaker = "Sidekick";
        Make.AddTo(trigger, "listDialogueIndex_ChoiceFunctions", new CinematicTrigger.DialogueIndex_ChoiceFunction { dialogueIndex = 1, choice1_Emotion = choice1, choice2_Emotion = choice2 });
        return trigger;
    }
}
