// A plain stand-in for the Unity engine, the host that loads the scripts in src/: only the members
// that they call, and a player loop (Engine) that the start and the tests run frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;
using UnityEngine.Windows.Speech;

namespace UnityEngine;

public class SerializeField : Attribute { }
public class HideInInspector : Attribute { }
public class DisallowMultipleComponent : Attribute { }
public class ExecuteInEditMode : Attribute { }
public class RequireComponent(params Type[] types) : Attribute { }

/// <summary>
/// The scene, the clock and the frames: Awake, Start, Update, due coroutines, PreRender rebuild.
/// </summary>
public static class Engine
{
    public static List<GameObject> scene = new();
    internal static List<(MonoBehaviour owner, IEnumerator routine, float at)> routines = new();

    public static void Reset()
    {
        scene.Clear();
        routines.Clear();
        KeywordRecognizer.all.Clear();
        Time.time = 0;
    }

    internal static List<T> Live<T>() => scene.Where(g => g.active).SelectMany(g => g.components.OfType<T>()).ToList();

    public static void Frame(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        while (Live<MonoBehaviour>().Any(b => b.stage < 2))
        {
            Call("Awake", 0);
            Call("Start", 1);
        }
        Call("Update", 2);
        foreach (var r in routines.Where(r => Time.time >= r.at).ToList())
        {
            routines.Remove(r);
            r.owner.Step(r.routine);
        }
        Live<Graphic>().ForEach(g => g.Rebuild(CanvasUpdate.PreRender));
        Input.pressed.Clear();
    }

    public static void Quit() => Call("OnApplicationQuit", 2);

    static void Call(string method, int stage)
    {
        foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => b.stage == stage))
        {
            b.stage = Math.Min(stage + 1, 2);
            if (b != null)
            {
                Send(b, method);
            }
        }
    }

    internal static void Send(Component c, string method) => c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
        ?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
}

/// <summary>
/// A destroyed object compares equal to null, as in the engine.
/// </summary>
public class Object
{
    public string name;
    internal bool destroyed;

    public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    /// <summary>
    /// Components are copied field by field, so any arrays and objects their fields refer to are
    /// shared with the original. Unity instead gives the clone its own copies of serialized fields.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        foreach (Component c in original.components)
        {
            Component clone = (Component)c.MemberwiseClone();
            clone.gameObject = copy;
            clone.stage = 0;
            copy.components.Add(clone);
        }
        return copy;
    }

    /// <summary>
    /// Takes effect at once: the object leaves the scene and equals null straight away. Unity
    /// destroys it only after the current frame's Update loop.
    /// </summary>
    public static void Destroy(GameObject obj)
    {
        Engine.scene.Remove(obj);
        obj.components.ForEach(c => Engine.Send(c, "OnDestroy"));
        obj.destroyed = true;
        obj.components.ForEach(c => c.destroyed = true);
    }

    public static T[] FindObjectsOfType<T>() => Engine.Live<T>().ToArray();
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public Transform transform;
    internal List<Component> components = new();
    internal bool active = true;

    /// <summary>
    /// A prefab is an asset: it stays out of the scene and its loop.
    /// </summary>
    public GameObject(string name, bool prefab = false)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        if (!prefab)
        {
            Engine.scene.Add(this);
        }
    }

    /// <summary>
    /// The new component waits for the next Frame to get its Awake and Start. Unity calls Awake
    /// inside AddComponent on an active object.
    /// </summary>
    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    /// <summary>
    /// The transform is not kept in components, so GetComponent&lt;Transform&gt;() gives null here,
    /// unlike Unity.
    /// </summary>
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public void SetActive(bool value) => active = value;
    public static GameObject FindWithTag(string tag) => Engine.scene.FirstOrDefault(g => g.active && g.tag == tag);
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    internal int stage;

    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
    public void StartCoroutine(IEnumerator routine) => Step(routine);
    public void StopCoroutine(IEnumerator routine) => Engine.routines.RemoveAll(r => r.routine == routine);

    internal void Step(IEnumerator routine)
    {
        // Only destruction ends a coroutine here; Unity also stops an object's coroutines when the
        // object is deactivated.
        if (this != null && routine.MoveNext())
        {
            Engine.routines.Add((this, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }
    }
}

public class WaitForSeconds(float seconds)
{
    internal float seconds = seconds;
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation = Quaternion.identity;
    public Transform parent;

    public Vector3 forward => rotation * new Vector3(0, 0, 1);
    public void Rotate(Vector3 eulers) => rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
    public void Translate(Vector3 translation) => position = position + rotation * translation;
}

public class RectTransform : Transform { }

public struct Bounds
{
    public Vector3 size;
}

public class Renderer : Component
{
    public Bounds bounds;
}

public class Canvas : Component
{
    public bool enabled = true;
}

public class CanvasRenderer : Component
{
    public bool cull;
    public Mesh mesh;

    public void SetMesh(Mesh value) => mesh = value;
}

public class Mesh : Object { }
public class Texture : Object { }

public class Material : Object
{
    public Texture mainTexture;
}

public struct Vector2(float x, float y)
{
    public float x = x, y = y;

    public static Vector2 zero => new Vector2(0, 0);
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
    public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
    public static float Distance(Vector2 a, Vector2 b) => Vector3.Distance(new Vector3(a.x, a.y, 0), new Vector3(b.x, b.y, 0));
}

public struct Vector3(float x, float y, float z)
{
    public float x = x, y = y, z = z;

    public static Vector3 forward => new Vector3(0, 0, 1);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion(float x, float y, float z, float w)
{
    public float x = x, y = y, z = z, w = w;

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    /// <summary>
    /// Turns about z, then x, then y, as the engine does.
    /// </summary>
    public static Quaternion Euler(float x, float y, float z) => Axis(y, 0, 1, 0) * Axis(x, 1, 0, 0) * Axis(z, 0, 0, 1);

    static Quaternion Axis(float degrees, float x, float y, float z)
    {
        float half = degrees * MathF.PI / 360, s = MathF.Sin(half);
        return new Quaternion(x * s, y * s, z * s, MathF.Cos(half));
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
        return new Vector3(r.x, r.y, r.z);
    }
}

public static class Random
{
    static System.Random random = new();

    public static void InitState(int seed) => random = new System.Random(seed);
    public static float value => (float)random.NextDouble();
    public static int Range(int min, int max) => random.Next(min, max);
    public static float Range(float min, float max) => min + value * (max - min);
}

public static class Mathf
{
    public static float Cos(float f) => MathF.Cos(f);
    public static float Sin(float f) => MathF.Sin(f);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Time
{
    public static float deltaTime { get; internal set; }
    public static float time { get; internal set; }
    /// <summary>
    /// Gives game time, so it follows Frame and is reset by Engine.Reset, unlike Unity, which
    /// reports real seconds since startup.
    /// </summary>
    public static float realtimeSinceStartup => time;
}

public enum KeyCode
{
    Return,
}

public static class Input
{
    internal static HashSet<KeyCode> pressed = new();

    public static void Press(KeyCode key) => pressed.Add(key);
    public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
}
