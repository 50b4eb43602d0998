// Stand-in for the Unity engine: the host's frame loop. It calls the scripts' messages by name, runs
// coroutines and animation events on game time, moves 2D bodies and reports trigger contacts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Engine
{
    internal static List<GameObject> objects = new List<GameObject>();
    internal static List<Coroutine> coroutines = new List<Coroutine>();
    internal static List<(Animator animator, string trigger, double time, string function)> events = new List<(Animator, string, double, string)>();
    internal static HashSet<GameObject> destroyed = new HashSet<GameObject>();
    static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
    static int frame;

    internal static double time { get { return frame * (double)Time.deltaTime; } }

    public static void Run(float seconds)
    {
        for (int n = (int)Math.Round(seconds / Time.deltaTime); n > 0; n--) Step();
    }

    public static void Step()
    {
        frame++;
        Input.NextFrame();
        Each("FixedUpdate");
        Physics();
        Each("Update");
        foreach (Coroutine c in coroutines.ToList())
            if (coroutines.Contains(c) && frame >= c.frame && time >= c.time - 1e-6) Resume(c);
        foreach (var e in events.Where(e => e.time <= time + 1e-6).ToList())
        {
            events.Remove(e);
            Tell(e.animator.gameObject, e.function);
        }
        foreach (GameObject o in destroyed) Remove(o);
        destroyed.Clear();
    }

    internal static List<T> Live<T>() { return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToList(); }

    static void Each(string message)
    {
        foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => b.enabled))
        {
            if (!b.gameObject.activeInHierarchy) continue;
            if (!b.started)
            {
                b.started = true;
                Send(b, "Start");
            }
            Send(b, message);
        }
    }

    // An exception thrown by a message is written out, and play goes on.
    internal static void Send(MonoBehaviour b, string message, params object[] args)
    {
        MethodInfo method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        try { method?.Invoke(b, method.GetParameters().Length == 0 ? null : args); }
        catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
    }

    static void Tell(GameObject o, string message, params object[] args)
    {
        foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToList())
            if (o.activeInHierarchy) Send(b, message, args);
    }

    internal static void Enable(GameObject o)
    {
        if (!o.activeInHierarchy) return;
        Tell(o, "OnEnable");
        foreach (Transform child in o.transform.children.ToList()) Enable(child.gameObject);
    }

    // Runs the coroutine to its next yield: null waits a frame, WaitForSeconds its seconds.
    internal static void Resume(Coroutine c)
    {
        bool more = false;
        try { more = c.routine.MoveNext(); }
        catch (Exception e) { Debug.Log(e); }
        if (!more) coroutines.Remove(c);
        c.frame = frame + 1;
        c.time = c.routine.Current is WaitForSeconds wait ? time + wait.seconds : 0;
    }

    static void Physics()
    {
        float dt = Time.deltaTime;
        var colliders = Live<Collider2D>().Where(c => c.enabled).ToList();
        foreach (Rigidbody2D rb in Live<Rigidbody2D>())
        {
            Vector2 force = rb.force;
            rb.force = Vector2.zero;
            if (!rb.simulated) continue;
            rb.velocity = (rb.velocity + (force * (1 / rb.mass) + new Vector2(0, -9.81f) * rb.gravityScale) * dt) * (1 / (1 + rb.drag * dt));
            Transform t = rb.transform;
            t.position = t.position + rb.velocity * dt;
            Collider2D own = rb.GetComponent<Collider2D>();
            if (own == null || !own.enabled || own.isTrigger) continue;
            // Out of each solid collider without a body, along the shallower axis.
            foreach (Collider2D wall in colliders.Where(c => !c.isTrigger && c.GetComponent<Rigidbody2D>() == null))
            {
                // Boxes here are axis-aligned and sized by localScale alone, ignoring rotation,
                // whereas Unity's BoxCollider2D uses its size times scale and turns with the
                // object.
                Vector3 d = t.position - wall.transform.position, scale = wall.transform.localScale;
                float dx = Depth(d.x, t.localScale.x, scale.x), dy = Depth(d.y, t.localScale.y, scale.y);
                if (dx <= 0 || dy <= 0) continue;
                if (dx < dy)
                {
                    t.position.x += Math.Sign(d.x) * dx;
                    rb.velocity.x = 0;
                }
                else
                {
                    t.position.y += Math.Sign(d.y) * dy;
                    rb.velocity.y = 0;
                }
            }
        }
        var touching = new HashSet<(Collider2D, Collider2D)>();
        // Any overlapping pair with a trigger is reported, even with no Rigidbody2D, whereas Unity
        // needs a body on one of the two. This engine sends only enter and exit, never
        // OnTriggerStay2D.
        for (int i = 0; i < colliders.Count; i++)
            for (int j = i + 1; j < colliders.Count; j++)
                if ((colliders[i].isTrigger || colliders[j].isTrigger) && Overlap(colliders[i].transform, colliders[j].transform)) touching.Add((colliders[i], colliders[j]));
        Contact(contacts.Except(touching).ToList(), "OnTriggerExit2D");
        Contact(touching.Except(contacts).ToList(), "OnTriggerEnter2D");
        contacts = touching;
    }

    static void Contact(List<(Collider2D a, Collider2D b)> pairs, string message)
    {
        foreach (var (a, b) in pairs)
        {
            Tell(a.gameObject, message, b);
            Tell(b.gameObject, message, a);
        }
    }

    static float Depth(float distance, float sizeA, float sizeB) { return (Math.Abs(sizeA) + Math.Abs(sizeB)) / 2 - Math.Abs(distance); }

    static bool Overlap(Transform a, Transform b)
    {
        return Depth(a.position.x - b.position.x, a.localScale.x, b.localScale.x) > 0
            && Depth(a.position.y - b.position.y, a.localScale.y, b.localScale.y) > 0;
    }

    // Copies the hierarchy with its components; the copy's own bookkeeping starts fresh.
    internal static GameObject Copy(GameObject original, Transform parent)
    {
        GameObject copy = new GameObject(parent == null ? original.name + "(Clone)" : original.name) { tag = original.tag, active = original.active };
        Transform from = original.transform;
        copy.transform.position = from.position;
        copy.transform.rotation = from.rotation;
        copy.transform.localScale = from.localScale;
        copy.transform.parent = parent;
        copy.components.AddRange(original.components.Where(c => !(c is Transform)).Select(c => c.Clone(copy)));
        foreach (Transform child in from.children) Copy(child.gameObject, copy.transform);
        return copy;
    }

    static void Remove(GameObject o)
    {
        foreach (Transform child in o.transform.children.ToList()) Remove(child.gameObject);
        o.active = false;
        o.components.ForEach(c => c.destroyed = true);
        o.destroyed = true;
        o.transform.parent = null;
        objects.Remove(o);
        coroutines.RemoveAll(c => c.owner.destroyed);
    }

    // Removes every scene object, before a scene is loaded.
    internal static void Clear()
    {
        objects.ToList().ForEach(Remove);
        events.Clear();
        contacts.Clear();
        destroyed.Clear();
    }
}
