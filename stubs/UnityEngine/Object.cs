// Stand-in for the Unity engine: the object model that the scripts call (objects, components,
// behaviours, coroutines). Written for this project from its callers; not the engine's code.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;

    // A destroyed object reads as null, as the lazy instance properties expect after a reload.
    public static bool operator ==(Object a, Object b)
    {
        bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
        return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) { return !(a == b); }
    public override bool Equals(object other) { return base.Equals(other); }
    public override int GetHashCode() { return base.GetHashCode(); }

    public static void Destroy(GameObject obj) { Engine.destroyed.Add(obj); }

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        GameObject copy = Engine.Copy(original, null);
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        // The clone is always made active here, whereas Unity's clone keeps the original's
        // activeSelf.
        copy.active = true;
        Engine.Enable(copy);
        return copy;
    }

    public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

    public static T[] FindObjectsOfType<T>() where T : Object
    {
        return Engine.Live<T>().ToArray();
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public Transform transform;
    internal bool active = true;
    internal List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        components.Add(transform);
        Engine.objects.Add(this);
    }

    public bool activeSelf { get { return active; } }
    public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

    public void SetActive(bool value)
    {
        bool was = activeInHierarchy;
        active = value;
        if (!was && activeInHierarchy) Engine.Enable(this);
        // No OnDisable is sent when an object goes inactive, unlike Unity.
        if (was && !activeInHierarchy) Engine.coroutines.RemoveAll(c => !c.owner.gameObject.activeInHierarchy);
    }

    public bool CompareTag(string tag) { return this.tag == tag; }
    public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        // Only OnEnable is sent; this engine never sends Awake, which Unity calls before OnEnable.
        if (component is MonoBehaviour behaviour && activeInHierarchy) Engine.Send(behaviour, "OnEnable");
        return component;
    }

    public static GameObject[] FindGameObjectsWithTag(string tag)
    {
        return Engine.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform { get { return gameObject.transform; } }
    public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }

    internal virtual Component Clone(GameObject owner)
    {
        Component copy = (Component)MemberwiseClone();
        copy.gameObject = owner;
        return copy;
    }
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool started;

    internal override Component Clone(GameObject owner)
    {
        MonoBehaviour copy = (MonoBehaviour)base.Clone(owner);
        copy.started = false;
        return copy;
    }

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        Coroutine coroutine = new Coroutine { owner = this, routine = routine };
        Engine.coroutines.Add(coroutine);
        Engine.Resume(coroutine);
        return coroutine;
    }

    public void StopCoroutine(Coroutine routine) { Engine.coroutines.Remove(routine); }
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation = Quaternion.identity;
    public Vector3 localScale = new Vector3(1, 1, 1);
    internal List<Transform> children = new List<Transform>();
    Transform parentTransform;

    public Transform parent
    {
        get { return parentTransform; }
        set
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = value;
            if (value != null) value.children.Add(this);
        }
    }

    public Transform Find(string name) { return children.FirstOrDefault(c => c.gameObject.name == name); }
    public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
    public void Translate(Vector3 translation, Space relativeTo)
    {
        position = position + (relativeTo == Space.World ? translation : rotation * translation);
    }
}

public class Coroutine
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal int frame;
    internal double time;
}

public class WaitForSeconds
{
    internal float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public class HideInInspector : System.Attribute { }
