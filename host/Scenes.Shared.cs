// The objects that several scenes share: the managers kept across scene loads (sound, input, object
// pool, language, storefront, global canvas, level controller...) and the pools' prefabs. Each method
// lays out one object on the given GameObject as its prefab in the editor would: the splash makes
// them as scene objects, the other scenes keep them as prefabs to make when missing.
using System;
using UnityEngine;
using UnityEngine.InputSystem;

public static partial class Scenes
{
    /// <summary>
    /// Each builder here adds its components to the GameObject it is given and returns that same
    /// object, so calls nest: the splash wraps them as Kept(SoundController(Make.Obj(...))) and the
    /// menus as SoundController(Make.Prefab(...)).
    /// </summary>
    public static GameObject SoundController(GameObject go)
    {
        go.tag = "SoundController";
        var sc = go.AddComponent<SoundController>();
        Make.Sounds(sc);
        var music = Make.Get<MusicType_SoundDetailDictionary>(sc, "listMusic");
        // Every MusicType except the two sentinels Empty and NoMusic gets an event named after it.
        // For example, Track1 maps to "Music/Track1", so a new enum member gets its entry with no
        // change here.
        foreach (MusicType t in Enum.GetValues(typeof(MusicType)))
            if (t != MusicType.Empty && t != MusicType.NoMusic) music[t] = new SoundDetail { eventRef = Make.Event("Music/" + t) };
        // Rain is the only ambient entry filled in.
        Make.Get<AmbientType_SoundDetailDictionary>(sc, "listAmbient")[AmbientType.Rain] = new SoundDetail { eventRef = Make.Event("Ambient/Rain") };
        return go;
    }

    public static GameObject UserInput(GameObject go)
    {
        go.tag = "InputManager";
        // Each call constructs a new PlayerInputActions and gives its asset to the PlayerInput.
        go.AddComponent<PlayerInput>().actions = new PlayerInputActions().asset;
        go.AddComponent<UserInput>();
        return go;
    }

    public static GameObject Language(GameObject go)
    {
        go.tag = "Language";
        go.AddComponent<Language>();
        return go;
    }

    public static GameObject SteamManager(GameObject go)
    {
        go.tag = "SteamManager";
        go.AddComponent<SteamManager>();
        return go;
    }

    public static GameObject UIGlobal(GameObject go)
    {
        go.tag = "MainCanvasGlobal";
        go.AddComponent<RectTransform>();
        go.AddComponent<Canvas>();
        var ui = go.AddComponent<UIController_Global>();
        // The save icon is made inactive (the false argument) under this canvas and stored in the
        // saveIcon field.
        Make.Set(ui, "saveIcon", Make.UI("SaveIcon", go.transform, false));
        // SpriteAssets sets one field per device, spriteAsset_Xbox from "SpriteAsset_Xbox" and so
        // on. These are the same four devices the main menu's controller gets.
        SpriteAssets(go.AddComponent<UI_InputSpriteAsset>(), "Xbox", "Keyboard", "Switch", "Deck");
        return go;
    }

    public static GameObject LevelController(GameObject go)
    {
        go.tag = "LevelController";
        go.AddComponent<LevelController>();
        return go;
    }

    public static GameObject Rumble(GameObject go)
    {
        go.tag = "RumbleController";
        go.AddComponent<RumbleController>();
        return go;
    }

    /// <summary>The level's blood controller with one area where blood stays on the ground.</summary>
    public static GameObject BloodEffectController(GameObject go)
    {
        go.tag = "BloodEffectController";
        var bec = go.AddComponent<BloodEffectController>();
        // the chance in percent that a hit of this damage spills blood (BloodEffectController.CreateBloodSpill)
        Make.Set(bec, "spillCreationChangeByDamage", AnimationCurve.Linear(0, 0, 100, 100));
        var holderObj = Make.Obj("BloodSpillHolder", go.transform);
        var holder = holderObj.AddComponent<BloodSpillHolder>();
        // Spawned spills are parented under the holder's "Spills" child.
        holder.bloodSpillParent = Make.Obj("Spills", holderObj.transform).transform;
        // With min (-50, -5) and max (200, 20), the Sides object sits at (75, 7.5), its Left and
        // Right markers at x -50 and 200, and its Bottom and Up markers at y -5 and 20.
        Make.Set(holder, "sides", Sides(holderObj.transform, new Vector2(-50, -5), new Vector2(200, 20)));
        // The holder only takes part once it is in listBloodSpillHolders, and this controller gets
        // exactly one.
        Make.AddTo(bec, "listBloodSpillHolders", holder);
        return go;
    }

    /// <summary>An area given by its four side markers.</summary>
    public static ObjectWithSides Sides(Transform parent, Vector2 min, Vector2 max)
    {
        var sides = Make.Obj("Sides", parent).AddComponent<ObjectWithSides>();
        // The centre is the mean of the two corners: (-50,-5) and (200,20) give (75,7.5).
        sides.transform.position = (min + max) / 2;
        // Each marker carries one coordinate: Left and Right keep y at 0, and Up and Bottom keep x
        // at 0. Because Marker sets world positions, the values stay as passed and are not offset
        // by the centre set above.
        sides.sideLeft = Marker("Left", sides.transform, new Vector2(min.x, 0));
        sides.sideRight = Marker("Right", sides.transform, new Vector2(max.x, 0));
        sides.sideUp = Marker("Up", sides.transform, new Vector2(0, max.y));
        sides.sideBottom = Marker("Bottom", sides.transform, new Vector2(0, min.y));
        return sides;
    }

    /// <summary>An empty object that marks a place in the world.</summary>
    public static GameObject Marker(string name, Transform parent, Vector2 pos)
    {
        var go = Make.Obj(name, parent);
        // This is the world position, so the parent's own position does not shift the marker.
        go.transform.position = pos;
        return go;
    }

    // ---- the object pool and its prefabs ----

    public static GameObject ObjectPool(GameObject go)
    {
        go.tag = "ObjectPool";
        var pool = go.AddComponent<ObjectPoolController>();
        // The "Holder" child is stored in the pool's holder field.
        Make.Set(pool, "holder", Make.Obj("Holder", go.transform));

        // Each enum loop below skips only its sentinel value (Empty or NoEffect) and makes one
        // prefab per remaining member, so a new member gets a pool entry without further code.
        var bullets = Make.Get<BulletTypes_ObjectPoolItem_Dictionary>(pool, "dicPool_bullets");
        foreach (BulletTypes t in Enum.GetValues(typeof(BulletTypes)))
            if (t != BulletTypes.Empty) bullets[t] = PoolItem(BulletPrefab(t));

        var pickups = Make.Get<PickupTypes_ObjectPoolItem_Dictionary>(pool, "dicPool_pickups");
        foreach (PickupTypes t in Enum.GetValues(typeof(PickupTypes)))
            if (t != PickupTypes.Empty) pickups[t] = PoolItem(PickupPrefab(t));

        var effects = Make.Get<EffectType_ObjectPoolItem_Dictionary>(pool, "dicPool_effects");
        foreach (EffectType t in Enum.GetValues(typeof(EffectType)))
            if (t != EffectType.NoEffect) effects[t] = PoolItem(EffectPrefab(t));

        var bloods = Make.Get<BloodEffectType_ObjectPoolItem_Dictionary>(pool, "dicPool_bloods");
        foreach (BloodEffectType t in Enum.GetValues(typeof(BloodEffectType)))
            if (t != BloodEffectType.NoEffect) bloods[t] = PoolItem(BloodPrefab(t));

        // VenomDodge is the only unique attack given a pool entry.
        Make.Get<UniqueAttackType_ObjectPoolItem_Dictionary>(pool, "dicPool_uniqueAttacks")[UniqueAttackType.VenomDodge] = PoolItem(VenomDodgePrefab());

        var ui = Make.Get<ObjPool_UIType_ObjectPoolItem_Dictionary>(pool, "dicPool_UI");
        foreach (ObjPool_UIType t in Enum.GetValues(typeof(ObjPool_UIType)))
            if (t != ObjPool_UIType.Empty) ui[t] = PoolItem(UITextPrefab(t));
        return go;
    }

    /// <summary>
    /// Every pool entry, whatever its kind, gets the same initialPoolItemCount of 2.
    /// </summary>
    static ObjectPoolItem PoolItem(GameObject prefab) => new ObjectPoolItem { prefab = prefab, initialPoolItemCount = 2 };

    // the player's shots and throws; the other types are the enemies' and traps'
    static readonly BulletTypes[] PlayerBullets = { BulletTypes.Pistol, BulletTypes.Shotgun, BulletTypes.Revolver, BulletTypes.Boomerang, BulletTypes.Boomerang_Lesser, BulletTypes.StickyBomb, BulletTypes.AnomalyCoin, BulletTypes.ThrowableObj };
    /// <summary>
    /// Types listed here get an Explode child. StickyBomb is in both lists, so it is a player shot
    /// that also carries a blast.
    /// </summary>
    static readonly BulletTypes[] Bombs = { BulletTypes.StickyBomb, BulletTypes.Bomb_Arrow, BulletTypes.Bomb_Arrow_Following, BulletTypes.Slime };

    static GameObject BulletPrefab(BulletTypes type)
    {
        // The shell check wins first. Shell_Pistol gets "Untagged" and layer 0, Pistol gets
        // "Bullet" and LayerPlayerBullet, and any type in neither list, such as Bomb_Arrow, gets
        // "EnemyBullet" and LayerEnemyBullet.
        bool shell = type == BulletTypes.Shell_Pistol, player = Array.IndexOf(PlayerBullets, type) >= 0;
        var go = Make.Prefab("Bullet_" + type, shell ? "Untagged" : player ? "Bullet" : "EnemyBullet", shell ? 0 : player ? LayerPlayerBullet : LayerEnemyBullet, false);
        // A gravity scale of 0 keeps shots from falling under physics gravity, and the trigger
        // collider makes them overlap rather than collide.
        go.AddComponent<Rigidbody2D>().gravityScale = 0;
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        go.AddComponent<SpriteRenderer>().sprite = Make.Sprite("Bullet_" + type);
        var bullet = go.AddComponent<Bullet>();
        go.AddComponent<InteractableObj>();   // shots press projectile buttons and cut cables
        bullet.bulletType = type;
        // Speed 20 and damage 10 are the same for every bullet type.
        Make.Set(bullet, "speed", 20f);
        Make.Set(bullet, "damage", 10f);
        bullet.spriteAnim = Make.Obj("Sprite", go.transform).AddComponent<Animator>();
        bullet.srWarning = Make.Obj("Warning", go.transform).AddComponent<SpriteRenderer>();
        // The warning sprite starts hidden.
        bullet.srWarning.gameObject.SetActive(false);
        if (Array.IndexOf(Bombs, type) >= 0) BombExplode(go);
        return go;
    }

    /// <summary>A bomb's Explode child: the blast that removes the bomb, with its trigger and warning sprite.</summary>
    static void BombExplode(GameObject bomb) => ExplodeOn(Make.Obj("Explode", bomb.transform), bomb, 30, 2).soundType = ExplodeSoundType.Bomb;

    static GameObject PickupPrefab(PickupTypes type)
    {
        // Pickup is public and returns the component, so the same body-and-trigger layout can be
        // laid on objects other than these inactive pool prefabs.
        var go = Make.Prefab("Pickup_" + type, active: false);
        Pickup(go, type);
        return go;
    }

    /// <summary>A pickup: the body (root, with the rigidbody) and its trigger child with the Pickup.</summary>
    public static Pickup Pickup(GameObject root, PickupTypes type)
    {
        // The root's solid collider and rigidbody form the physical body. The Pickup and its
        // trigger sit on a separate child, which parentObj links back to the root.
        root.AddComponent<Rigidbody2D>();
        root.AddComponent<BoxCollider2D>();
        var trig = Make.Obj("Trigger", root.transform);
        trig.AddComponent<BoxCollider2D>().isTrigger = true;
        var p = trig.AddComponent<Pickup>();
        p.pickupType = type;
        p.parentObj = root;
        // The ammo and health values are set identically for every pickup type.
        p.ammo = new Vector2(2, 5);
        p.health = 25;
        // interact objects (chest, merchant, portal) run their events; the others are collected
        p.interactable = type == PickupTypes.Interact;
        var sprite = Make.Obj("Sprite", trig.transform);
        // The renderer is stored first, then the next line gives it the sprite named after the
        // type, for example "Pickup_Interact".
        Make.Set(p, "sRenderer", sprite.AddComponent<SpriteRenderer>());
        sprite.GetComponent<SpriteRenderer>().sprite = Make.Sprite("Pickup_" + type);
        p.anim = sprite.AddComponent<Animator>();
        p.shakeSprite = sprite.AddComponent<Shake>();
        // Every pickup, whatever its type, gets a sprite for each keycard and each throwable type,
        // named "Keycard_<type>" and "Throwable_<type>".
        foreach (KeycardType k in Enum.GetValues(typeof(KeycardType)))
            Make.Get<KeycardType_Sprite_Dictionary>(p, "dicKeycardSprite")[k] = Make.Sprite("Keycard_" + k);
        foreach (ThrowablePickupType k in Enum.GetValues(typeof(ThrowablePickupType)))
            Make.Get<ThrowablePickupType_Sprite_Dictionary>(p, "dicThrowableSprite")[k] = Make.Sprite("Throwable_" + k);
        var canvas = Make.UI("Canvas", trig.transform);
        p.imgArrow = Make.Image(canvas.transform, "Arrow");
        Make.Set(p, "animArrow", p.imgArrow.gameObject.AddComponent<Animator>());
        var btn = Make.Tmp(canvas.transform, "InteractBtn");
        // The interact-button text starts hidden.
        btn.gameObject.SetActive(false);
        Make.Set(p, "txtInteractBtn", btn);
        p.soundParent = Make.Obj("Sound", trig.transform).AddComponent<SoundParent>();
        return p;
    }

    static GameObject EffectPrefab(EffectType type)
    {
        var go = Make.Prefab("Effect_" + type, active: false);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        var e = go.AddComponent<EffectAnimation>();
        Make.Set(e, "effectType", type);
        // returnToPoolTimeAfterEnabled is 1 for every effect type.
        Make.Set(e, "returnToPoolTimeAfterEnabled", 1f);
        Make.Set(e, "soundParent", Make.Obj("Sound", go.transform).AddComponent<SoundParent>());
        return go;
    }

    static GameObject BloodPrefab(BloodEffectType type)
    {
        var go = Make.Prefab("Blood_" + type, active: false);
        var e = go.AddComponent<EffectAnimation>();
        Make.Set(e, "bloodEffectType", type);
        // A Spill gets a BloodSpill with three inactive animators, Blood0 to Blood2, and no return
        // time. Every other blood type gets its own Animator and a return time of 1.
        if (type == BloodEffectType.Spill)
        {
            var spill = go.AddComponent<BloodSpill>();
            for (int i = 0; i < 3; i++) Make.AddTo(spill, "listBlood", Make.Animator(go.transform, "Blood" + i, false));
        }
        else
        {
            go.AddComponent<Animator>();
            Make.Set(e, "returnToPoolTimeAfterEnabled", 1f);
        }
        return go;
    }

    static GameObject VenomDodgePrefab()
    {
        var go = Make.Prefab("VenomDodge", active: false);
        var col = go.AddComponent<BoxCollider2D>();
        col.isTrigger = true;
        // attackCol is the same trigger added above, so the attack refers to its own collider.
        Make.Set(go.AddComponent<VenomDodgeAttack>(), "attackCol", col);
        return go;
    }

    static GameObject UITextPrefab(ObjPool_UIType type)
    {
        var go = Make.Prefab("Text_" + type, active: false);
        go.AddComponent<RectTransform>();
        go.AddComponent<TMPro.TextMeshProUGUI>();
        // colours by combo kind (UI_ComboHolder.Create_ComboText): normal, melee finisher, ranged finisher, environment
        go.AddComponent<UITextItem>().listClrCustom.AddRange(new[] { Color.white, Color.red, new Color(1, 0.9f, 0), Color.green });
        // Only the combo text gets a Localize component; the other text types keep plain text.
        if (type == ObjPool_UIType.TextItem_Combo) go.AddComponent<I2.Loc.Localize>();   // its term: COMBO_<type>
        go.AddComponent<Animator>();
        // uiType matches the key this prefab is stored under in dicPool_UI.
        Make.Set(go.AddComponent<ObjPool_UI>(), "uiType", type);
        return go;
    }
}
