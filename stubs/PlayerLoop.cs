// Stand-in for Unity's frame loop, time, input, log, application and scene loading, which no
// registry here serves: the host calls PlayerLoop.Step once a frame, as the Unity player would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public static class PlayerLoop
{
    internal static readonly List<GameObject> objects = new();
    internal static readonly List<(GameObject obj, float time)> destroys = new();
    private static readonly Queue<Action> _waiting = new();
    private static readonly LoopContext _context = new();
    private static HashSet<(Collider2D, Collider2D)> _overlaps = new();

    /// <summary>One frame: resumes, Awake, Start, Update, triggers, destroys, then a scene load.</summary>
    public static void Step(float deltaTime)
    {
        SynchronizationContext.SetSynchronizationContext(_context);
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        for (int n = _waiting.Count; n > 0; n--)
            _waiting.Dequeue()();

        Wake();
        foreach (var behaviour in Active<MonoBehaviour>().Where(b => !b.started).ToList())
        {
            behaviour.started = true;
            behaviour.Send("Start");
        }
        foreach (var behaviour in Active<MonoBehaviour>())
            behaviour.Send("Update");

        Triggers();
        foreach (var due in destroys.Where(d => d.time <= Time.time).ToList())
        {
            destroys.Remove(due);
            due.obj.DestroyNow();
        }
        SceneManager.EndOfFrame();
    }

    /// <summary>Forgets every object and all that waits, as a new start of the player would.</summary>
    public static void Reset()
    {
        _waiting.Clear();
        destroys.Clear();
        SceneManager.pending = null;
        foreach (var obj in objects.ToList())
            obj.DestroyNow();
    }

    internal static List<T> Active<T>() =>
        objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToList();

    /// <summary>Awake for each active behaviour not yet awake, also those that an Awake creates.</summary>
    internal static void Wake()
    {
        List<MonoBehaviour> waking;
        while ((waking = Active<MonoBehaviour>().Where(b => !b.awake).ToList()).Count > 0)
            foreach (var behaviour in waking)
            {
                behaviour.awake = true;
                behaviour.Send("Awake");
            }
    }

    internal static void NextFrame(Action action) => _waiting.Enqueue(action);

    /// <summary>OnTriggerEnter2D goes to both objects when two colliders begin to overlap.</summary>
    private static void Triggers()
    {
        var colliders = Active<Collider2D>();
        var overlaps = new HashSet<(Collider2D, Collider2D)>();
        foreach (var a in colliders)
            foreach (var b in colliders)
                if (a != b && a.Overlaps(b) && overlaps.Add((a, b)) && !_overlaps.Contains((a, b)))
                    foreach (var behaviour in a.gameObject.components.OfType<MonoBehaviour>().ToList())
                        behaviour.Send("OnTriggerEnter2D", b);
        _overlaps = overlaps;
    }

    private sealed class LoopContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => NextFrame(() => d(state));
    }
}

public static class Time
{
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
}

public static class Input
{
    public static readonly Dictionary<string, float> axes = new();
    public static float GetAxisRaw(string axisName) => axes.GetValueOrDefault(axisName);
}

public static class Debug
{
    public static void LogError(object message) => Console.WriteLine("Error: " + message);
}

public static class Application
{
    public static event Action quitting;
    public static void Quit() => quitting?.Invoke();
}
