// The animation clips of the player and the enemies, as far as the engine would run them: the
// stand-in Animator keeps its parameters but plays no clip, so when an animator gets a trigger that
// starts one of these clips the host takes the trigger (as the clip's transition does) and sends the
// clip's events to the animator's object at their times, as the engine sends animation events. A
// clip that plays while a bool is on (the shield) starts when the bool turns on and leaves it be.
// The clips' events are the art's data (what the editor's animation window holds), listed here for
// the actions a typed run reaches. The times are the host's: a punch hits at 0.1 s and ends at
// 0.3 s, a hammer swing 0.15 s and 0.4 s, the shield bash 0.1 s and 0.3 s, an anomaly power 0.2 s
// and 0.5 s; the shield's parry window closes 0.3 s after it opens (its event goes to the shield's
// own object, the Shield); a climb ends at 0.4 s; an enemy's melee hits at 0.15 s and ends at 0.4 s.
using System.Collections.Generic;
using UnityEngine;

public static class Clips
{
    struct Key
    {
        public float time;
        public string method;
        public object arg;
        public string child;   // the child object that takes the event, when not the animator's own
        public Key(float time, string method, object arg = null, string child = null) { this.time = time; this.method = method; this.arg = arg; this.child = child; }
    }

    static readonly Dictionary<string, Key[]> player = new Dictionary<string, Key[]>();
    static readonly Dictionary<string, Key[]> enemy = new Dictionary<string, Key[]>();
    static readonly HashSet<string> bools = new HashSet<string> { "shield" };
    static readonly HashSet<(Animator, string)> on = new HashSet<(Animator, string)>();
    static readonly List<(GameObject go, float at, Key key)> pending = new List<(GameObject, float, Key)>();

    static Clips()
    {
        player["jump"] = new[] { new Key(0, "Play_Sound_Jump") };
        player["jump2"] = new[] { new Key(0, "Play_Sound_Jump2") };
        player["dodge"] = new[] { new Key(0, "Play_Sound_Dodge") };
        player["dodge_air"] = new[] { new Key(0, "Play_Sound_DodgeAir") };
        string[] punches = { "melee", "melee2", "melee3", "melee_jump", "melee_dodge_followup", "melee2_dodge", "melee3_dodge" };
        for (int i = 0; i < punches.Length; i++) player[punches[i]] = Swing("Sound_PunchSwing", i % 3, punches[i], 0.1f, 0.3f);
        foreach (var h in new[] { "hammer", "hammer2", "hammer3", "melee_stick" }) player[h] = Swing("Play_Sound_Hammer_Swing", null, h, 0.15f, 0.4f);
        player["melee_shield"] = Swing("Sound_PunchSwing", 0, "melee_shield", 0.1f, 0.3f);
        player["anomaly_wrestler"] = Swing("Play_Sound_AP_WrestlerSwing", null, "anomaly_wrestler", 0.2f, 0.5f);
        player["anomaly_gravity"] = Swing("Play_Sound_AP_GravityHit", null, "anomaly_gravity", 0.2f, 0.5f);
        player["shield"] = new[] { new Key(0.3f, "CloseParry", null, "Shield") };
        // a hammer smash hangs 0.2 s and falls; the landing (GroundCheck) brings its hitbox out, its clip ends it 0.3 s later
        player["hammer_smash"] = new[] { new Key(0, "Play_Sound_Hammer_Swing"), new Key(0.2f, "HammerSmashFlyEnd") };
        player["hammer_smash_land"] = new[] { new Key(0.3f, "MeleeEnd", new AnimationEvent { floatParameter = 0.3f }) };
        player["climb"] = new[] { new Key(0.4f, "EndClimb") };
        enemy["melee"] = new[] { new Key(0, "Sound_MeleeSwing"), new Key(0.15f, "MeleeActive"), new Key(0.4f, "MeleeEnd") };
    }

    // a swing: its sound, the hitbox out (MeleeActive) and the end of the attack with its combo window (MeleeEnd)
    static Key[] Swing(string sound, object soundArg, string attack, float active, float end) => new[]
    {
        new Key(0, sound, soundArg),
        new Key(active, "MeleeActive", new AnimationEvent { stringParameter = attack }),
        new Key(end, "MeleeEnd", new AnimationEvent { floatParameter = 0.3f }),
    };

    /// <summary>Starts the clips whose triggers were set this frame and sends the events that are due.</summary>
    public static void Step()
    {
        var go = GameObject.FindGameObjectWithTag("Player");
        if (go != null) Start(go, player);
        foreach (var e in Object.FindObjectsOfType<EnemyAnimation>()) Start(e.gameObject, enemy);
        foreach (var p in pending.ToArray())
        {
            if (p.go == null) { pending.Remove(p); continue; }
            if (Time.time < p.at) continue;
            pending.Remove(p);
            (p.key.child != null ? p.go.transform.Find(p.key.child).gameObject : p.go).SendMessage(p.key.method, p.key.arg);
        }
    }

    static void Start(GameObject go, Dictionary<string, Key[]> clips)
    {
        var anim = go.GetComponent<Animator>();
        if (anim == null) return;
        foreach (var clip in clips)
        {
            if (!anim.GetBool(clip.Key)) { on.Remove((anim, clip.Key)); continue; }
            if (bools.Contains(clip.Key)) { if (!on.Add((anim, clip.Key))) continue; }
            else anim.ResetTrigger(clip.Key);
            pending.RemoveAll(p => p.go == go);
            foreach (var key in clip.Value) pending.Add((go, Time.time + key.time, key));
        }
    }
}
