// Stand-in for Unity's objects and components, which no registry here serves: only the members
// that the game and its host call. Nothing is drawn or heard: a sound prints its name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class SerializeField : Attribute { }

public enum FindObjectsSortMode { None }

public class Object
{
    public string name;
    internal bool destroyed;

    /// <summary>A destroyed object compares equal to null and tests false, as in Unity.</summary>
    public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || !a && !b;
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => o is not null && !o.destroyed;

    /// <summary>
    /// Only a GameObject can be destroyed here: a component fails the cast, while Unity removes
    /// just that component.
    /// </summary>
    public static void Destroy(Object obj, float t = 0) => PlayerLoop.destroys.Add(((GameObject)obj, Time.time + t));

    public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;

    public static Object[] FindObjectsByType(Type type, FindObjectsSortMode sortMode) =>
        PlayerLoop.Active<Component>().Where(type.IsInstanceOfType).ToArray();

    public static Object FindFirstObjectByType(Type type) => FindObjectsByType(type, FindObjectsSortMode.None).FirstOrDefault();

    /// <summary>A reference into the original points at the same part of the clone.</summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
    {
        var clones = new Dictionary<Object, Object>();
        var clone = original.CloneTree(clones);
        foreach (var component in clones.Values.OfType<Component>())
            foreach (var field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (field.GetValue(component) is Object value && clones.TryGetValue(value, out var cloned))
                    field.SetValue(component, cloned);
        clone.transform.parent = parent;
        clone.transform.position = position;
        return clone;
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    internal List<Component> components = new();
    internal CancellationTokenSource onDestroy = new();
    internal bool keep;
    private bool _active = true;

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        PlayerLoop.objects.Add(this);
    }

    public Transform transform { get; private set; }
    public bool activeInHierarchy => _active && (!transform.parent || transform.parent.gameObject.activeInHierarchy);
    public void SetActive(bool value) => _active = value;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        // Unity calls Awake inside AddComponent on an active object; here Awake waits for the next
        // Wake of the frame loop.
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    internal GameObject CloneTree(Dictionary<Object, Object> clones)
    {
        var clone = (GameObject)MemberwiseClone();
        clones[this] = clone;
        clone.onDestroy = new();
        clone.components = components.Select(c => c.CloneFor(clone, clones)).ToList();
        clone.transform = clone.GetComponent<Transform>();
        clone.transform.children = new();
        foreach (var child in transform.children)
            child.gameObject.CloneTree(clones).transform.parent = clone.transform;
        PlayerLoop.objects.Add(clone);
        return clone;
    }

    internal void DestroyNow()
    {
        if (destroyed) return;
        foreach (var child in transform.children.ToList())
            child.gameObject.DestroyNow();
        destroyed = true;
        components.ForEach(c => c.destroyed = true);
        transform.parent = null;
        onDestroy.Cancel();
        PlayerLoop.objects.Remove(this);
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => this ? gameObject.transform : throw new ObjectDisposedException(name);
    public T GetComponent<T>() => gameObject.GetComponent<T>();

    internal Component CloneFor(GameObject owner, Dictionary<Object, Object> clones)
    {
        var clone = (Component)MemberwiseClone();
        clone.gameObject = owner;
        if (clone is MonoBehaviour behaviour) behaviour.awake = behaviour.started = false;
        return (Component)(clones[this] = clone);
    }
}

public class Transform : Component
{
    internal List<Transform> children = new();
    private Transform _parent;
    public Vector3 localPosition;
    public Vector3 localScale = new(1, 1, 1);

    public Transform parent
    {
        get => _parent;
        // The local position is kept, so the world position moves; Unity's parent setter keeps the
        // world position instead.
        set
        {
            _parent?.children.Remove(this);
            _parent = value;
            value?.children.Add(this);
        }
    }

    /// <summary>
    /// Only the parent's position is added; Unity also applies the parent's rotation and scale.
    /// </summary>
    public Vector3 position
    {
        get => _parent ? _parent.position + localPosition : localPosition;
        set => localPosition = _parent ? value - _parent.position : value;
    }

    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
}

/// <summary>Awake, Start, Update and OnTriggerEnter2D are called by name, whatever their access.</summary>
public class MonoBehaviour : Component
{
    internal bool awake, started;

    internal void Send(string message, params object[] args) =>
        GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
}

public class Sprite : Object { }

public class AudioClip : Object { public float length; }

public class SpriteRenderer : Component { public Sprite sprite; }

public class AudioSource : Component
{
    public void PlayOneShot(AudioClip clip, float volumeScale) => Console.WriteLine("♪ " + clip.name);
}

public class Animator : Component
{
    /// <summary>
    /// SetInteger and SetBool do nothing in this stub, while Unity's Animator stores the parameter.
    /// </summary>
    public void SetInteger(string name, int value) { }
    public void SetBool(string name, bool value) { }
}

/// <summary>A box of the given size around the transform's position.</summary>
public class Collider2D : Component
{
    public Vector2 size = new(1, 1);

    internal bool Overlaps(Collider2D other)
    {
        var d = transform.position - other.transform.position;
        return Math.Abs(d.x) * 2 < size.x + other.size.x && Math.Abs(d.y) * 2 < size.y + other.size.y;
    }
}
