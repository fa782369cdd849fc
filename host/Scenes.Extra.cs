// Pieces that some levels place and the common level layout (Scenes.Level.cs) does not: bosses,
// hazards and mechanisms, each laid out as its prefab would be in the editor. Call them inside a
// build (a scene builder, or Engine.Build in a running level) so Awake runs after the whole piece
// is made.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static GameObject At(string name, Vector3 pos, string tag = null, int layer = 0, Transform parent = null)
    {
        var go = Make.Obj(name, parent, tag, layer);
        go.transform.position = pos;
        return go;
    }

    static T Box<T>(GameObject go, Vector2 size, bool trigger = true) where T : Collider2D
    {
        var c = go.AddComponent<T>();
        c.isTrigger = trigger;
        if (c is BoxCollider2D b) b.size = size;
        return c;
    }

    /// <summary>A trigger box at x with one component (spawn triggers, trigger zones).</summary>
    public static T TriggerBox<T>(float x, float width = 1) where T : Component
    {
        var go = At(typeof(T).Name, new Vector3(x, 0, 0));
        Box<BoxCollider2D>(go, new Vector2(width, 1));
        return go.AddComponent<T>();
    }

    /// <summary>A melee enemy prefab of the given level, listed in the level's enemy controller (merges and spawners make its copies).</summary>
    public static Enemy EnemyPrefab(int level)
    {
        Enemy prefab = null;
        Engine.Build(() => Engine.MakePrefab((prefab = Enemy(Vector3.zero)).gameObject));
        prefab.type = global::EnemyType.Melee;
        prefab.level = level;
        Object.FindObjectOfType<EnemyController>().enemyList.Add(new EnemyController.EnemyDetail { enemyType = global::EnemyType.Melee, level = level, enemy = prefab });
        return prefab;
    }

    /// <summary>
    /// A merge in the running level: the merge system on, a level 2 melee prefab with a shield to
    /// merge into, and the level's two enemies made mergeable melee enemies of level 1, side by
    /// side (x 10 and 10.8) and standing still.
    /// </summary>
    public static (Enemy, Enemy) MergePair()
    {
        var mc = Object.FindObjectOfType<EnemyMergeController>();
        mc.mergeSystemActive = true;
        Make.Set(mc, "maxMergeRange", 3f);
        Make.Set(mc, "mergeCountdown", 2);
        Make.Set(mc, "mergeCheckTimeRate", 0.25f);
        var prefab = EnemyPrefab(2);
        prefab.healthMax = 200;
        Make.Set(prefab.eShield, "hasShield", true);
        Make.Set(prefab.eShield, "shieldHealthMax", 100f);
        var pair = new List<Enemy>(Object.FindObjectsOfType<Enemy>());
        pair.Sort((a, b) => a.transform.position.x.CompareTo(b.transform.position.x));
        pair[1].transform.position = new Vector3(10.8f, 0, pair[1].transform.position.z);
        foreach (var e in pair) { e.type = global::EnemyType.Melee; e.hasUpperLevel = e.canMerge = true; e.canMove = false; }
        return (pair[0], pair[1]);
    }

    // ---- bosses ----

    /// <summary>A boss: the enemy body of Enemy() with its boss type, and its health bar on the HUD.</summary>
    public static Enemy Boss(Vector3 pos, BossType bossType)
    {
        var e = Enemy(pos);
        e.type = global::EnemyType.Boss;
        e.bossType = bossType;
        Make.Set(e.eCanvas, "uiBossHealth", BossHealth("BossHealth"));
        return e;
    }

    /// <summary>The HUD's boss health bar: the slider with its fill, the shield slider and icons.</summary>
    public static UIBossHealth BossHealth(string name)
    {
        var hud = GameObject.FindGameObjectWithTag("MainCanvas").transform;
        var slider = Make.Slider(hud, name, 100, 100);
        slider.fillRect = (RectTransform)Make.Image(slider.transform, "Fill").transform;
        var bar = slider.gameObject.AddComponent<UIBossHealth>();
        bar.imgHealthBorder = Make.Image(slider.transform, "Border");
        bar.imgShieldUI = Make.Image(slider.transform, "ShieldUI");
        bar.animShieldUI = bar.imgShieldUI.gameObject.AddComponent<Animator>();
        bar.sliderShield = Make.Slider(slider.transform, "Shield", 100);
        return bar;
    }

    /// <summary>
    /// The hand of the boss that chases along x: a trigger box on a kinematic body that breaks the
    /// chains (walls) in its way, losing speed and health to each, with its health bar.
    /// </summary>
    public static HandOfBoss HandChase(Vector3 pos)
    {
        var go = At("HandOfBoss", pos);
        go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        Box<BoxCollider2D>(go, new Vector2(2, 2));
        var h = go.AddComponent<HandOfBoss>();
        Make.Set(h, "healthMax", 20f);
        Make.Set(h, "healthCur", 20f);
        Make.Set(h, "healthDecreaseOnHit", 10f);
        Make.Set(h, "speedDefault", 5f);
        Make.Set(h, "acceleration", 0.5f);
        Make.Set(h, "percentageDecreaseOnHit", 50f);
        Make.Set(h, "toDashTime", 1f);
        Make.Set(h, "mainHolder", Make.Obj("Holder", go.transform));
        Make.Set(h, "anim", go.AddComponent<Animator>());
        Make.Set(h, "uiBossHealth", BossHealth("HandHealth"));
        return h;
    }

    /// <summary>
    /// One crushing hand of the boss, turned by angle degrees: it comes through a portal, slams
    /// moveRange along its axis and goes back; a trigger box on a kinematic body.
    /// </summary>
    public static HandOfBoss_Crush HandCrush(Vector3 pos, float moveRange, float angle = 0, HandOfBoss_Controller controller = null)
    {
        var go = At("HandOfBoss_Crush", pos, null, 0, controller != null ? controller.transform : null);
        go.transform.rotation = Quaternion.Euler(0, 0, angle);
        go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        Box<BoxCollider2D>(go, new Vector2(2, 1));
        var h = go.AddComponent<HandOfBoss_Crush>();
        Make.Set(h, "moveRange", moveRange);
        Make.Set(h, "crushSpeed", 40f);
        Make.Set(h, "moveBackSpeed", 40f);
        Make.Set(h, "consecutiveCrushes", 1);
        Make.Set(h, "rangePercentageDecreaseOnConsecutive", 100f);
        Make.Set(h, "healthDecreaseOnHit", 10f);
        Make.Set(h, "damage", 30f);
        h.waitBeforeCrush_First = 0.2f;
        h.waitBeforeMoveBack_Final = 0.2f;
        h.spawnCooldown = 0.5f;
        Make.Set(h, "anim", go.AddComponent<Animator>());
        if (controller != null)
        {
            Make.Set(h, "parentContoller", controller);
            Make.AddTo(controller, "listHandOfBoss_Crush", h);
        }
        return h;
    }

    /// <summary>The hands' controller: the boss's health and bar, and hands that come again where the player is.</summary>
    public static HandOfBoss_Controller HandController(float health)
    {
        var c = At("HandOfBoss_Controller", Vector3.zero).AddComponent<HandOfBoss_Controller>();
        c.healthMax = health;
        Make.Set(c, "healthCur", health);
        Make.Set(c, "followPlayer", true);
        Make.Set(c, "uiBossHealth", BossHealth("HandsHealth"));
        return c;
    }

    // ---- hazards ----

    /// <summary>
    /// An electrified surface (its name marks it for the enemies' wall sensors and the boss hands):
    /// a trigger box that hurts the player and enemies while on, with its light and off sprite.
    /// </summary>
    public static ElectrifiedObj Electrified(Vector3 pos, Vector2 size, bool active = true)
    {
        var go = At("ElectrifiedObj", pos, "Wall", LayerWall);
        Box<BoxCollider2D>(go, size).enabled = active;   // an object that starts off has its hitbox off
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        var e = go.AddComponent<ElectrifiedObj>();
        e.active = active;
        Make.Set(e, "collideWithPlayer", true);
        Make.Set(e, "dodgeable", true);
        Make.Set(e, "damage", 20f);
        Make.Set(e, "light", Make.Obj("Light", go.transform).AddComponent<Light>());
        Make.Set(e, "animDeactiveSprite", Make.Obj("DeactiveSprite", go.transform).AddComponent<SpriteRenderer>());
        Make.Set(e, "soundParent", Make.Obj("Sound", go.transform).AddComponent<SoundParent>());
        return e;
    }

    /// <summary>A live cable (on the projectile layer, so shots cut it) that powers another electrified object.</summary>
    public static ElectricCable Cable(Vector3 pos, ElectrifiedObj powers)
    {
        var go = At("Cable", pos, "ElectricCable", 17);
        Box<BoxCollider2D>(go, new Vector2(0.5f, 3));
        var c = go.AddComponent<ElectricCable>();
        Make.Set(c, "sRenderer", Make.Obj("Sprite", go.transform).AddComponent<SpriteRenderer>());
        var cut = Make.Obj("CutEffect", go.transform).AddComponent<Animator>();
        cut.gameObject.SetActive(false);
        Make.Set(c, "animCutEffect", cut);
        var live = Electrified(pos + new Vector3(0, 3, 0), new Vector2(0.2f, 1));
        live.transform.SetParent(go.transform, true);
        Make.Set(c, "electrifiedObj", live);
        Make.Set(c, "attached_electrifiedObj", powers);
        return c;
    }

    public static Killzone Killzone(Vector3 pos, Vector2 size, Transform parent = null)
    {
        var go = At("Killzone", pos, null, 0, parent);
        Box<BoxCollider2D>(go, size);
        return go.AddComponent<Killzone>();
    }

    /// <summary>
    /// A crushing platform at pos turned by angle degrees, moving moveRange along its axis: its
    /// killzone on the crushing face, climb sides and glue for both axes, and its shake.
    /// </summary>
    public static CrushPlatform Crusher(Vector3 pos, float moveRange, float angle = 0)
    {
        var go = At("CrushPlatform", pos, "Wall", LayerWall);
        go.transform.rotation = Quaternion.Euler(0, 0, angle);
        Box<BoxCollider2D>(go, new Vector2(2, 1), false);
        var c = go.AddComponent<CrushPlatform>();
        c.moveRange = moveRange;
        c.crushSpeed = 20;
        c.moveBackSpeed = 5;
        c.waitBeforeCrush = 0.5f;
        c.waitBeforeMoveBack = 0.5f;
        var kill = Killzone(pos + new Vector3(0, -0.6f, 0), new Vector2(2, 0.4f), go.transform);
        kill.gameObject.SetActive(false);
        Make.Set(c, "killzone", kill);
        foreach (var f in new[] { "climbSides", "climbSidesHorizontal" }) Make.Set(c, f, Make.Obj(f, go.transform));
        foreach (var f in new[] { "glue", "glueHorizontal" })
        {
            var glue = Make.Obj(f, go.transform);
            Make.Set(glue.AddComponent<PressureGlue>(), "killzone", kill);
            Make.Set(c, f, glue);
        }
        var shake = go.AddComponent<Shake>();
        shake.shakingTransform = go.transform;
        Make.Set(c, "shake", shake);
        return c;
    }

    /// <summary>An explosive barrel: the blast trigger (off until it goes) and the warning sprite.</summary>
    public static Explode Barrel(Vector3 pos, int damage = 30)
    {
        var go = At("Barrel", pos);
        return ExplodeOn(go, go, damage, 3);
    }

    /// <summary>An Explode on go that removes mainParent: its blast trigger of the radius (off until it goes) and its warning sprite.</summary>
    static Explode ExplodeOn(GameObject go, GameObject mainParent, int damage, float radius)
    {
        var ex = go.AddComponent<Explode>();
        Make.Set(ex, "mainParent", mainParent);
        Make.Set(ex, "explodeDamage", damage);
        ex.explodeBlastKick = new Vector2(5, 5);
        ex.beforeExplodeWaitTime = 0.5f;
        var blast = Make.Obj("ExplodeTrigger", go.transform, "ExplodeTrigger", LayerEnemyTrigger);
        ex.collExplodeTrigger = blast.AddComponent<CircleCollider2D>();
        ex.collExplodeTrigger.isTrigger = true;
        ex.collExplodeTrigger.radius = radius;
        blast.SetActive(false);
        ex.srExplodeWarning = Make.Obj("Warning", go.transform).AddComponent<SpriteRenderer>();
        ex.srExplodeWarning.gameObject.SetActive(false);
        return ex;
    }

    /// <summary>A wall trap (automatic, the default type) that shoots bullets of a type to its right on a timer.</summary>
    public static Trap Trap(Vector3 pos, BulletTypes bullet, float every)
    {
        var go = At("Trap", pos);
        var t = go.AddComponent<Trap>();
        Make.Set(t, "active", true);
        Make.Set(t, "bulletType", bullet);
        Make.Set(t, "trapActiveTime", every);
        Make.Set(t, "rangedWeaponMuzzle", Make.Obj("Muzzle", go.transform));
        Make.Obj("Sprite", go.transform).AddComponent<Animator>();
        return t;
    }

    // ---- mechanisms ----

    /// <summary>A platform moving along x between two points, with its arrow sign and the glue on its top.</summary>
    public static MovingObject Platform(Vector3 pos, float speed, Vector2 movePoints)
    {
        var go = At("MovingPlatform", pos, "Wall", LayerWall);
        Box<BoxCollider2D>(go, new Vector2(2, 0.5f), false);
        // the top the player rides (PlayerTrigger makes him its child while his trigger touches it),
        // narrower than the platform so that a jump beside it does not catch on it
        var glue = At("Glue", pos + new Vector3(0, 0.75f, 0), "WallGlue", LayerWall, go.transform);
        Box<BoxCollider2D>(glue, new Vector2(1.4f, 1));
        glue.AddComponent<WallGlue>();
        var m = go.AddComponent<MovingObject>();
        m.speed = speed;
        m.movePoints = movePoints;
        var arrow = Make.Obj("Arrow", go.transform).AddComponent<ArrowDirection>();
        arrow.anim = arrow.gameObject.AddComponent<Animator>();
        Make.Set(m, "arrowDirection", arrow);
        return m;
    }

    /// <summary>
    /// A climbable wall: a solid block of the size with its WallSide's LeftSide and RightSide
    /// triggers on its top corners. No clip moves the body, so climbPos is where the climb ends:
    /// standing on the top beside the corner.
    /// </summary>
    public static WallSide Ledge(Vector3 pos, Vector2 size)
    {
        var go = At("Ledge", pos, "Wall", LayerWall);
        Box<BoxCollider2D>(go, size, false);
        var sides = Make.Obj("ClimbSides", go.transform).AddComponent<WallSide>();
        sides.climbPos = new Vector2(0.5f, 1.1f);   // half a step in from the corner, the body's half height up
        foreach (var (side, x) in new[] { ("LeftSide", -size.x / 2), ("RightSide", size.x / 2) })
            Box<BoxCollider2D>(At(side, pos + new Vector3(x, size.y / 2, 0), "WallSide", LayerWall, sides.transform), new Vector2(0.2f, 0.6f));
        return sides;
    }

    /// <summary>An elevator that sinks under weight: its top is a wall, with its lights and sound.</summary>
    public static Elevator Elevator(Vector3 pos)
    {
        var go = At("Elevator", pos, "Wall", LayerWall);
        Box<BoxCollider2D>(go, new Vector2(3, 0.5f), false);
        var e = go.AddComponent<Elevator>();
        e.useWeightSystem = true;
        Make.Set(e, "upSpeed", 2f);
        Make.Set(e, "weightMultiplier", 0.05f);
        Make.Set(e, "beforeUpCool", 1f);
        Make.Set(e, "redLight", Make.Obj("RedLight", go.transform));
        Make.Set(e, "greenLight", Make.Obj("GreenLight", go.transform));
        Make.Obj("Sound", go.transform).AddComponent<SoundParent>();
        return e;
    }

    /// <summary>A button that shots press (projectile layer), with its animator and shake.</summary>
    public static ProjectileButton Button(Vector3 pos)
    {
        var go = At("ProjectileButton", pos, "ProjectileButton", 17);
        Box<BoxCollider2D>(go, new Vector2(0.5f, 1));
        go.AddComponent<Animator>();
        go.AddComponent<Shake>().shakingTransform = go.transform;
        return go.AddComponent<ProjectileButton>();
    }

    /// <summary>A pot broken by melee, under its parent (the name checkpoints keep).</summary>
    public static BreakableObj Pot(string name, Vector3 pos)
    {
        var parent = At(name, pos);
        var go = At("Breakable", pos, "BreakableObj", 10, parent.transform);
        Box<BoxCollider2D>(go, Vector2.one);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        var b = go.AddComponent<BreakableObj>();
        Make.Set(b, "breakableByMelee", true);
        Make.Set(b, "mandatoryCoinDrop", YesNo.No);
        return b;
    }

    /// <summary>A trampoline portal: a dodge inside it carries the player to its exit and launches him.</summary>
    public static PortalTrampoline Trampoline(Vector3 pos, Vector3 exit)
    {
        var go = At("PortalTrampoline", pos);
        Box<BoxCollider2D>(go, new Vector2(1.5f, 2));
        go.AddComponent<Animator>();
        var t = go.AddComponent<PortalTrampoline>();
        Make.Set(t, "speed", 20f);
        Make.Set(t, "addForceMultiplierOnExit", new Vector2(0.5f, 0.5f));
        Make.Set(t, "exitTarget", Marker("Exit", go.transform, exit).transform);
        Make.Set(t, "txtItem_Input", TextItem(go.transform));
        return t;
    }

    static UITextItem TextItem(Transform parent) => Make.TextItem(Make.UI("Canvas", parent).transform, "Input");
}
