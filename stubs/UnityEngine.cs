// A stand-in for the Unity engine, not the engine: only the members that the scripts, the start and
// the tests call, and the engine's own part that runs them (Engine). Vector2/3/4 are System.Numerics'.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class SerializeField : Attribute { }
public class ExecuteInEditMode : Attribute { }
public enum KeyCode { Escape }
public record struct Color(float r, float g, float b, float a);
public class RenderTexture { }
public class AudioClip { public float length; }

public class Mesh
{
    public Vector3[] vertices; public Vector2[] uv; public int[] triangles;
    public void Clear() { vertices = null; uv = null; triangles = null; }
}

public class Material
{
    public Dictionary<string, object> values = new();
    public void SetFloat(string name, float v) => values[name] = v;
    public void SetInt(string name, int v) => values[name] = v;
    public void SetVector(string name, Vector4 v) => values[name] = v;
    public void SetColor(string name, Color v) => values[name] = v;
}

/// <summary>
/// Time.time here is a plain field that Engine.Frame and Engine.Reset write, unlike Unity, whose
/// Time.time is read-only.
/// </summary>
public static class Time { public static float time; }
public static class Mathf
{
    public static float Pow(float f, float p) => MathF.Pow(f, p);
    public static float Min(float a, float b) => Math.Min(a, b);
}
/// <summary>
/// NextSingle gives values from 0 up to but not including 1, while Unity's Random.value can also
/// return 1.
/// </summary>
public static class Random { public static float value => System.Random.Shared.NextSingle(); }
public static class Input { public static bool GetKey(KeyCode key) => Engine.keys.Contains(key); }
/// <summary>
/// Quit only raises Engine.quit for the frame loop to see, while Unity's Quit closes the running
/// player.
/// </summary>
public static class Application { public static void Quit() => Engine.quit = true; }
public static class Graphics
{
    // A renderer stand-in: it records which materials drew this frame.
    public static List<Material> drawn = new();
    public static void Blit(RenderTexture source, RenderTexture dest, Material mat) => drawn.Add(mat);
}

public class Component
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    public Vector3 localPosition;
    internal Transform parent;
    internal List<Transform> children = new();
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public void SetParent(Transform p) { parent = p; p.children.Add(this); }
}

public class MonoBehaviour : Component
{
    bool on = true;
    internal bool awake;
    public bool enabled
    {
        get => on;
        // Setting enabled to false only clears the flag and never calls OnDisable, which Unity
        // calls.
        set { if (value && !on && gameObject.activeInHierarchy) { on = true; Engine.Call(this, "OnEnable"); } on = value; }
    }
}

public class Camera : Component
{
    public static Camera main;

    // A perspective camera at its position, looking along +z, 60 degrees high, 16:9.
    public Vector3 ViewportToWorldPoint(Vector3 p)
    {
        float h = MathF.Tan(MathF.PI / 6) * p.Z;
        return transform.localPosition + new Vector3((2 * p.X - 1) * h * 16 / 9, (2 * p.Y - 1) * h, p.Z);
    }
}

public class AudioSource : Component
{
    public AudioClip clip;
    public float time;
    public bool isPlaying { get; internal set; }
    public void Play() => isPlaying = true;
}

public class Animation : Component
{
    public string played;
    public void Play(string name) => played = name;
}

public class MeshFilter : Component { public Mesh sharedMesh; }
public class MeshRenderer : Component { public Material sharedMaterial; }

public class GameObject
{
    internal static List<GameObject> all = new();
    internal List<Component> components = new();
    public string name;
    public Transform transform;
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public GameObject(string name)
    {
        (this.name, transform) = (name, AddComponent<Transform>());
        all.Add(this);
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        if (c is MonoBehaviour b && activeInHierarchy) Engine.Wake(b);
        return c;
    }

    public void SetActive(bool value)
    {
        if (value == activeSelf) return;
        activeSelf = value;
        // Only activation wakes scripts; deactivating never calls OnDisable here, unlike Unity.
        if (value && activeInHierarchy) Engine.Wake(this);
    }
}

// The engine's part: the lifecycle calls, the frames, and the loader that fills serialized fields.
public static class Engine
{
    const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
    public static bool quit;
    public static HashSet<KeyCode> keys = new();
    static RenderTexture screen = new();

    internal static void Call(object o, string method, params object[] args) => o.GetType().GetMethod(method, All)?.Invoke(o, args);

    internal static void Wake(MonoBehaviour b)
    {
        if (!b.awake) { b.awake = true; Call(b, "Awake"); }
        if (b.enabled) Call(b, "OnEnable");
    }

    internal static void Wake(GameObject o)
    {
        foreach (var b in o.components.OfType<MonoBehaviour>().ToArray()) Wake(b);
        foreach (var c in o.transform.children) if (c.gameObject.activeSelf) Wake(c.gameObject);
    }

    // One frame: the clocks advance by step, then Update, then the main camera's OnRenderImage.
    public static void Frame(float step)
    {
        // Frame never calls Start or LateUpdate, which Unity calls for enabled scripts on active
        // objects.
        while (!Console.IsInputRedirected && Console.KeyAvailable)
            if (Console.ReadKey(true).Key == ConsoleKey.Escape) keys.Add(KeyCode.Escape);
        Time.time += step;
        Graphics.drawn.Clear();
        var objects = GameObject.all.ToArray();
        // A playing source that reaches its clip's end stops, its time back at 0.
        foreach (var a in objects.SelectMany(o => o.components).OfType<AudioSource>().Where(a => a.isPlaying))
            if ((a.time += step) >= a.clip.length) (a.isPlaying, a.time) = (false, 0);
        foreach (var o in objects)
            foreach (var b in o.components.OfType<MonoBehaviour>().ToArray())
                if (b.enabled && o.activeInHierarchy) Call(b, "Update");
        foreach (var b in Camera.main.gameObject.components.OfType<MonoBehaviour>().ToArray())
            if (b.enabled) Call(b, "OnRenderImage", screen, screen);
        keys.Clear();
    }

    public static void Reset()
    {
        GameObject.all.Clear();
        keys.Clear();
        (Time.time, Camera.main, quit) = (0, null, false);
    }

    // Fills a field by name, as the scene loader does; an anonymous object fills a struct's fields.
    public static void Set(object o, string field, object value)
    {
        var f = o.GetType().GetField(field, All);
        f.SetValue(o, Load(f.FieldType, value));
    }

    static object Load(Type t, object v)
    {
        if (v == null || t.IsInstanceOfType(v)) return v;
        if (t.IsArray)
        {
            var items = ((Array)v).Cast<object>().Select(x => Load(t.GetElementType(), x)).ToArray();
            var a = Array.CreateInstance(t.GetElementType(), items.Length);
            items.CopyTo(a, 0);
            return a;
        }
        object r = Activator.CreateInstance(t);
        foreach (var p in v.GetType().GetProperties()) t.GetField(p.Name, All).SetValue(r, p.GetValue(v));
        return r;
    }
}
