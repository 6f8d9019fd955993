// Stand-in for the engine: a scene of GameObjects run frame by frame; nothing is drawn, heard or simulated.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    public virtual string name { get; set; }
    /// <summary>
    /// Unity defers destruction to the end of the frame, destroys a component passed in and makes
    /// destroyed objects compare equal to null; this stub hides a GameObject at once, unparents it,
    /// ignores any other object, and leaves it non-null.
    /// </summary>
    public static void Destroy(Object obj) { if (obj is GameObject gameObject) { gameObject.Hide(true); gameObject.transform.parent = null; } }

    /// <summary>
    /// Copies keep the original's name in this stub, whereas Unity appends "(Clone)".
    /// </summary>
    public static T Instantiate<T>(T original) where T : Object
    {
        Object source = original;
        var copies = new Dictionary<Object, Object>();
        Copy(source as GameObject ?? ((Component)source).gameObject, null, copies);
        foreach (var copy in copies.Values.OfType<Component>())
            foreach (var field in copy.GetType().GetFields(Members))
                if (field.GetValue(copy) is Object inner && copies.TryGetValue(inner, out var innerCopy)) field.SetValue(copy, innerCopy);
        return (T)copies[source];
    }

    static void Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
    {
        var copy = new GameObject(original.name) { tag = original.tag };
        copy.transform.parent = parent;
        (copy.transform.localPosition, copy.transform.localScale) = (original.transform.localPosition, original.transform.localScale);
        (copies[original], copies[original.transform]) = (copy, copy.transform);
        foreach (var component in original.components.Skip(1)) copies[component] = copy.Add(component.Copy());
        foreach (var child in original.transform.children) Copy(child.gameObject, copy.transform, copies);
    }
}

public class GameObject : Object
{
    internal static readonly List<GameObject> scene = new();
    internal readonly List<Component> components = new();
    internal bool destroyed;
    public readonly Transform transform;
    /// <summary>
    /// tag starts as null in this stub, not "Untagged" as in Unity.
    /// </summary>
    public string tag;

    public GameObject(string name) { this.name = name; transform = AddComponent<Transform>(); scene.Add(this); }
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
    public static GameObject Find(string name) => scene.Find(g => g.name == name);
    public static GameObject[] FindGameObjectsWithTag(string tag) => scene.Where(g => g.tag == tag).ToArray();
    internal Component Add(Component component) { component.gameObject = this; components.Add(component); return component; }

    internal void Hide(bool destroy) { destroyed |= destroy; scene.Remove(this); transform.children.ForEach(child => child.gameObject.Hide(destroy)); }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public T GetComponent<T>() => gameObject.GetComponent<T>();

    internal Component Copy() { var copy = (Component)MemberwiseClone(); if (copy is MonoBehaviour behaviour) behaviour.routines = new(); return copy; }
}

public class Transform : Component
{
    internal readonly List<Transform> children = new();
    Transform parentTransform;
    public Vector3 localPosition, localScale = new(1, 1, 1);
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public void SetParent(Transform newParent) => parent = newParent;

    public Vector3 position
    {
        // Parent scale is ignored in this stub; Unity's world position also applies parent
        // rotation and scale.
        get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
        set => localPosition = parentTransform == null ? value : value + parentTransform.position * -1;
    }

    public Transform parent
    {
        get => parentTransform;
        set { var world = position; parentTransform?.children.Remove(this); (parentTransform = value)?.children.Add(this); position = world; }
    }
}

public class MonoBehaviour : Component
{
    internal bool started;
    internal Dictionary<IEnumerator, double> routines = new();
    public void StartCoroutine(IEnumerator routine) { routines[routine] = 0; Step(routine); }
    public void StopAllCoroutines() => routines = new();
    internal void Call(string message) => GetType().GetMethod(message, Members)?.Invoke(this, null);

    internal void Resume()
    {
        foreach (var (routine, due) in routines.ToList())
            if (!gameObject.destroyed && routines.ContainsKey(routine) && Time.time >= due) Step(routine);
    }

    void Step(IEnumerator routine)
    {
        if (!routine.MoveNext()) routines.Remove(routine);
        else if (routines.ContainsKey(routine)) routines[routine] = Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0.001f);
    }
}

public static class Engine
{
    public static readonly Dictionary<string, System.Action> Scenes = new();
    public static string Scene;
    public static bool Quit;
    public static void Prefab(GameObject gameObject) => gameObject.Hide(false);

    public static void Frame()
    {
        Time.time += Time.deltaTime;
        // Only Start and Update are sent in this stub; Unity also sends Awake, OnEnable and other
        // messages.
        foreach (var behaviour in Behaviours().Where(b => !b.started && !b.gameObject.destroyed)) { behaviour.started = true; behaviour.Call("Start"); }
        foreach (var behaviour in Behaviours().Where(b => b.started && !b.gameObject.destroyed)) behaviour.Call("Update");
        Behaviours().ForEach(behaviour => behaviour.Resume());
        DG.Tweening.Tween.Step();
    }

    static List<MonoBehaviour> Behaviours() => GameObject.scene.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
}

public class ScriptableObject : Object { }
public class Sprite : Object { }
public class ParticleSystem : Component { }
public class Rigidbody2D : Component { }
public class SerializeField : System.Attribute { }
public class CreateAssetMenuAttribute : System.Attribute { public string fileName, menuName; }
public class AudioSource : Component { public void Play() { } }
public class SpriteRenderer : Component { public Sprite sprite; public Color color = new(1, 1, 1, 1); public int sortingOrder; }
public class Camera : Component { public static Camera main => GameObject.scene.Find(g => g.tag == "MainCamera")?.GetComponent<Camera>(); }
public class WaitForSeconds { internal readonly float seconds; public WaitForSeconds(float seconds) => this.seconds = seconds; }
public static class Application { public static void Quit() => Engine.Quit = true; }
/// <summary>
/// deltaTime is fixed at 1/60 s in this stub, whereas Unity measures each frame.
/// </summary>
public static class Time { public static float deltaTime => 1 / 60f; internal static double time; }
public static class Random { static readonly System.Random random = new(); public static int Range(int min, int max) => random.Next(min, max); }

public record struct Vector2(float x, float y)
{
    public static Vector2 zero => default;
    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
    public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y);
}

public record struct Vector3(float x, float y, float z = 0)
{
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
}

public record struct Color(float r, float g, float b, float a);
public record struct Rect(Vector2 position, Vector2 size);
