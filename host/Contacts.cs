// The physics contacts the engine would report. The stand-in moves bodies but reports no contact, so
// after each frame the host compares which trigger colliders overlap with the last frame and sends
// OnTriggerEnter2D, OnTriggerStay2D and OnTriggerExit2D to the objects of both colliders, as the
// engine does. As in the engine, a pair needs a trigger and a rigidbody on one of its sides, and
// pairs set to ignore each other (Physics2D.IgnoreCollision) are left out.
using System.Collections.Generic;
using UnityEngine;

public static class Contacts
{
    static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

    public static void Step()
    {
        var live = Object.FindObjectsOfType<Collider2D>();
        var now = new HashSet<(Collider2D, Collider2D)>();
        for (int i = 0; i < live.Length; i++)
            for (int j = i + 1; j < live.Length; j++)
            {
                Collider2D a = live[i], b = live[j];
                if (!a.enabled || !b.enabled || (!a.isTrigger && !b.isTrigger)) continue;
                if (a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
                if (a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody) continue;
                if (Physics2D.GetIgnoreCollision(a, b)) continue;
                if (a.IsTouching(b)) now.Add((a, b));
            }
        foreach (var (a, b) in now) Send(a, b, touching.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
        foreach (var (a, b) in touching)
            if (!now.Contains((a, b)) && a != null && b != null) Send(a, b, "OnTriggerExit2D");
        touching = now;
    }

    static void Send(Collider2D a, Collider2D b, string message)
    {
        if (a != null && b != null) a.gameObject.SendMessage(message, b);
        if (a != null && b != null) b.gameObject.SendMessage(message, a);
    }
}
