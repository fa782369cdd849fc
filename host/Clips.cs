// The player's animation clips, as far as the engine would run them: the stand-in Animator keeps its
// parameters but plays no clip, so when the player's animator gets a trigger that starts one of
// these clips the host takes the trigger (as the clip's transition does) and sends the clip's
// events to the player at their times, as the engine sends animation events. The clips' events are
// the art's data (what the editor's animation window holds), listed here for the actions a typed
// run reaches.
using System.Collections.Generic;
using UnityEngine;

public static class Clips
{
    struct Key
    {
        public float time;
        public string method;
        public object arg;
        public Key(float time, string method, object arg = null) { this.time = time; this.method = method; this.arg = arg; }
    }

    static readonly Dictionary<string, Key[]> player = new Dictionary<string, Key[]>();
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
        var anim = go != null ? go.GetComponent<Animator>() : null;
        if (anim != null)
            foreach (var clip in player)
                if (anim.GetBool(clip.Key))
                {
                    anim.ResetTrigger(clip.Key);
                    pending.RemoveAll(p => p.go == go);
                    foreach (var key in clip.Value) pending.Add((go, Time.time + key.time, key));
                }
        foreach (var p in pending.ToArray())
        {
            if (p.go == null) { pending.Remove(p); continue; }
            if (Time.time < p.at) continue;
            pending.Remove(p);
            p.go.SendMessage(p.key.method, p.key.arg);
        }
    }
}
