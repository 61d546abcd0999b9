// Stand-in for the Unity engine, a host program that is not rebuilt: the members the game's scripts call,
// their lifecycle messages and a frame loop (Engine) that the example and the tests step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine;

public static class Engine
{
    class Routine { public MonoBehaviour owner; public Stack<IEnumerator> stack = new(); public object wait; public float until; }
    internal static readonly List<MonoBehaviour> behaviours = new();
    static readonly List<Routine> routines = new();

    internal static void Run(IEnumerator e, MonoBehaviour owner = null)
    {
        Routine r = new() { owner = owner };
        r.stack.Push(e);
        routines.Add(r);
        Advance(r);
    }

    internal static void Stop(GameObject go) => routines.RemoveAll(r => r.owner?.gameObject == go);

    static void Advance(Routine r)
    {
        while (r.stack.Count > 0)
        {
            IEnumerator e = r.stack.Peek();
            if (!e.MoveNext()) { r.stack.Pop(); continue; }
            if (e.Current is IEnumerator nested) { r.stack.Push(nested); continue; }
            r.wait = e.Current;
            if (r.wait is WaitForSeconds w) r.until = Time.time + w.seconds;
            return;
        }
        routines.Remove(r);
    }

    static bool Ready(Routine r) => r.wait is WaitForSeconds ? Time.time >= r.until
        : r.wait is not AsyncOperation a || a.task.Wait(2);

    // One frame: game time moves one step, scripts get Start, FixedUpdate and Update, then coroutines resume.
    public static void Frame()
    {
        Time.time += Time.deltaTime;
        foreach (MonoBehaviour b in behaviours.ToArray())
        {
            if (!b.gameObject.activeSelf || !behaviours.Contains(b)) continue;
            if (!b.started) { b.started = true; b.Send("Start"); }
            b.Send("FixedUpdate");
            b.Send("Update");
        }
        foreach (Routine r in routines.ToArray())
            if (routines.Contains(r) && Ready(r)) Advance(r);
    }

    // Frames until no coroutine waits, at most 30 s of game time; afterFrame runs after each.
    public static void RunUntilIdle(Action afterFrame = null)
    {
        float end = Time.time + 30;
        do { Frame(); afterFrame?.Invoke(); } while (routines.Count > 0 && Time.time < end);
    }

    // Destroys every object, as loading a new scene does.
    public static void Clear()
    {
        foreach (MonoBehaviour b in behaviours.ToArray())
        {
            if (b.gameObject.activeSelf) b.Send("OnDisable");
            b.Send("OnDestroy");
        }
        behaviours.Clear();
        routines.Clear();
    }
}

public static class Time
{
    public static float time;
    /// <summary>
    /// A fixed 0.02 s per frame here, while Unity measures each frame's real time.
    /// </summary>
    public static readonly float deltaTime = 0.02f;
}

public class Object { }

public class GameObject : Object
{
    public string name, tag = "Untagged";
    public bool activeSelf { get; private set; } = true;
    public readonly Transform transform;
    readonly List<Component> components = new();

    public GameObject(string name) { this.name = name; transform = AddComponent<Transform>(); }

    public T AddComponent<T>() where T : Component, new()
    {
        T c = new() { gameObject = this };
        components.Add(c);
        if (c is MonoBehaviour b)
        {
            Engine.behaviours.Add(b);
            // Awake is sent even to a component added to an inactive object; Unity waits until the
            // object is first activated.
            b.Send("Awake");
            if (activeSelf) b.Send("OnEnable");
        }
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public void SetActive(bool value)
    {
        if (activeSelf == value) return;
        activeSelf = value;
        if (!value) Engine.Stop(this);
        SendMessage(value ? "OnEnable" : "OnDisable");
    }

    // Calls the named method, private or not, on each component, with arg when it takes one.
    public void SendMessage(string methodName, object arg = null)
    {
        // A method found on no component is silently skipped, whereas Unity's default SendMessage
        // logs an error when no receiver exists.
        foreach (Component c in components.ToArray()) c.Send(methodName, arg);
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public string name => gameObject.name;
    public string tag => gameObject.tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();

    internal const BindingFlags AnyMethod = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    internal void Send(string methodName, object arg = null)
    {
        MethodInfo m = GetType().GetMethod(methodName, AnyMethod);
        m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
    }
}

public class Behaviour : Component { }

public class MonoBehaviour : Behaviour
{
    internal bool started;
    public static void print(object message) => Debug.Log(message);
    /// <summary>
    /// Returns nothing here; Unity's StartCoroutine returns a Coroutine that StopCoroutine can
    /// take.
    /// </summary>
    public void StartCoroutine(IEnumerator routine) => Engine.Run(routine, this);
    public void StartCoroutine(string methodName) =>
        StartCoroutine((IEnumerator)GetType().GetMethod(methodName, AnyMethod).Invoke(this, null));
}

public class WaitForSeconds
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public class Transform : Component { public Vector3 position; }

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
    {
        t = Math.Clamp(t, 0f, 1f);
        return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
    }
}

public static class Random
{
    static readonly System.Random random = new();
    public static int Range(int min, int max) => random.Next(min, max);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogError(object message) => Console.Error.WriteLine(message);
}

public class Animator : Component
{
    // The parameters set since enabled: an int per SetInteger, true per SetTrigger.
    public readonly Dictionary<string, object> values = new();
    void OnEnable() => values.Clear();
    public void SetInteger(string name, int value) => values[name] = value;
    public void SetTrigger(string name) => values[name] = true;
}

public class Collider2D : Component { }
public class Rigidbody2D : Component { public Vector2 velocity; }
/// <summary>
/// Settable here; in Unity isVisible is read-only and follows whether any camera renders the
/// object.
/// </summary>
public class Renderer : Component { public bool isVisible = true; }

// A component that plays and stops: nothing is drawn or heard here.
public class Playing : Component
{
    public bool isPlaying;
    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
}

public class ParticleSystem : Playing { }
public class AudioSource : Playing { public float volume = 1f; }

public class ScriptableObject : Object { }
public class TextAsset : Object { public string text; }
public class Texture2D : Object { }
public class RenderTexture : Object { }

public static class Resources
{
    // Reads Resources/NAME.json beside the program into the type's public fields.
    public static Object Load(string path, Type systemTypeInstance) =>
        (Object)JsonSerializer.Deserialize(System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json")),
            systemTypeInstance, new JsonSerializerOptions { IncludeFields = true });
}

public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

public static class Application
{
    public static NetworkReachability internetReachability =>
        NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
            ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
}
