// Stand-in for the Unity engine: the components that the scripts use. Bodies and colliders are moved
// and checked by Engine; sound and drawing are devices that are not rebuilt, so audio sources play
// nothing and renderers only keep what is set on them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public float drag, angularDrag = 0.05f, gravityScale = 1, mass = 1;
    public bool simulated = true;
    internal Vector2 force;

    public void AddForce(Vector2 force) { this.force = this.force + force; }
}

/// <summary>
/// A box the size of its object's localScale, centred on its position.
/// </summary>
public class Collider2D : Behaviour
{
    public bool isTrigger;
}

public class BoxCollider2D : Collider2D { }

/// <summary>
/// Orthographic only.
/// </summary>
public class Camera : Behaviour
{
    public float orthographicSize = 5, aspect = 1, nearClipPlane = 0.3f;

    public static Camera main
    {
        get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
    }

    public Vector3 ViewportToWorldPoint(Vector3 position)
    {
        Vector3 centre = transform.position;
        return new Vector3(centre.x + (position.x * 2 - 1) * orthographicSize * aspect,
            centre.y + (position.y * 2 - 1) * orthographicSize, centre.z + position.z);
    }
}

/// <summary>
/// Clips are assets: the host gives, per trigger, the animation events of the clip that it plays.
/// </summary>
public class Animator : Behaviour
{
    List<(string trigger, float time, string function)> clipEvents = new List<(string, float, string)>();
    AnimatorStateInfo state;

    public void AddEvent(string trigger, float time, string function) { clipEvents.Add((trigger, time, function)); }

    public void SetTrigger(string name)
    {
        // A trigger whose events are still pending is ignored.
        // Else the trigger plays its clip, and the events left of the clip that was playing are dropped.
        if (Engine.events.Any(e => e.animator == this && e.trigger == name)) return;
        Engine.events.RemoveAll(e => e.animator == this);
        foreach (var clipEvent in clipEvents.Where(e => e.trigger == name))
            Engine.events.Add((this, name, Engine.time + clipEvent.time, clipEvent.function));
    }

    // The states that parameters lead to are assets too: nothing plays them here.
    public void SetBool(string name, bool value) { }

    public void Play(int stateNameHash, int layer, float normalizedTime)
    {
        state = new AnimatorStateInfo { fullPathHash = stateNameHash, normalizedTime = normalizedTime };
    }

    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return state; }
}

public struct AnimatorStateInfo
{
    public int fullPathHash { get; internal set; }
    public float normalizedTime { get; internal set; }
}

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public bool playOnAwake = true;
    public void Play() { }
    public void PlayOneShot(AudioClip clip, float volumeScale) { }
}

public class AudioClip : Object { }

public class Sprite : Object { }

public class SpriteRenderer : Component
{
    public Sprite sprite;
    public Color color = new Color(1, 1, 1);
}

public class TrailRenderer : Component
{
    public Color startColor, endColor;
}

public class Canvas : Behaviour { }
