// A plain stand-in for the Unity engine, with the members that the scripts and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object {
    internal bool destroyed;
    public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

    /// <summary>
    /// This takes effect at once, unlike Unity, which destroys an object only after the current
    /// Update loop.
    /// </summary>
    public static void Destroy(Object obj) {
        if (obj is Component component) component.gameObject.components.Remove(component);
        if (obj is GameObject gameObject) gameObject.components.ForEach(c => c.destroyed = true);
        obj.destroyed = true;
    }

    /// <summary>
    /// This copies only the tag, unlike Unity, which clones the whole object with its components
    /// and settings.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
        var copy = new GameObject { tag = original.tag };
        (copy.transform.position, copy.transform.rotation) = (position, rotation);
        return copy;
    }
}

public class GameObject : Object {
    internal static List<GameObject> Scene = new();
    internal List<Component> components = new();
    public string tag = "Untagged";
    public int layer;
    public bool activeSelf = true;
    public Transform transform { get; }

    public GameObject() {
        transform = AddComponent<Transform>();
        Scene.Add(this);
    }

    public void SetActive(bool value) => activeSelf = value;
    public bool CompareTag(string tag) => this.tag == tag;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new() {
        var component = new T { gameObject = this };
        components.Add(component);
        component.Call("Awake");
        return component;
    }

    public void SendMessage(string methodName, object value) {
        foreach (var component in components.ToArray()) component.Call(methodName, value);
    }

    public static GameObject FindWithTag(string tag) => Scene.FirstOrDefault(g => g && g.activeSelf && g.tag == tag);
}

public class Component : Object {
    public GameObject gameObject;
    public T GetComponent<T>() => gameObject.GetComponent<T>();

    internal void Call(string methodName, params object[] args) =>
        GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
}

public class MonoBehaviour : Component {
    internal bool started;
    internal List<(IEnumerator routine, float resumeAt)> running = new();

    public void StartCoroutine(IEnumerator routine) => Resume(routine);
    public void StopCoroutine(IEnumerator routine) => running.RemoveAll(r => r.routine == routine);

    internal void Resume(IEnumerator routine) {
        StopCoroutine(routine);
        if (routine.MoveNext()) running.Add((routine, Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0)));
    }
}

public class WaitForSeconds {
    internal float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

// Start once, Update, then the coroutines due as the frame began.
public static class Frame {
    public static void Step() {
        Time.time += Time.deltaTime;
        var scripts = GameObject.Scene.Where(g => g && g.activeSelf).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        var due = scripts.SelectMany(s => s.running.Where(r => Time.time >= r.resumeAt).Select(r => (s, r))).ToList();
        foreach (var script in scripts.Where(s => !s.started)) {
            script.started = true;
            script.Call("Start");
        }
        foreach (var script in scripts) if (script) script.Call("Update");
        foreach (var (script, r) in due) if (script && script.running.Contains(r)) script.Resume(r.routine);
    }
}

public static class Time {
    /// <summary>
    /// Every frame here lasts exactly 1/60 second, whereas Unity measures the real time between
    /// frames.
    /// </summary>
    public static float deltaTime => 1 / 60f;
    public static float time { get; internal set; }
}

public class Transform : Component {
    public Vector3 position;
    public Quaternion rotation = new() { forward = new(0, 0, 1) };
    public Vector3 forward => rotation.forward;
}

public class Animator : Component {
    public string State;
    public void Play(string stateName) => State = stateName;
}

public class Collider : Component { }
public class CapsuleCollider : Collider { }
public class Collision { public GameObject gameObject; }

public struct Vector3 {
    public float x, y, z;
    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public float sqrMagnitude => Dot(this, this);
    /// <summary>
    /// A zero vector gives NaN components here, whereas Unity returns a zero vector when the length
    /// is too small.
    /// </summary>
    public Vector3 normalized => this * (1 / MathF.Sqrt(sqrMagnitude));
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

// Nothing rolls: a rotation is the direction that it faces.
public struct Quaternion {
    internal Vector3 forward;
    public static Quaternion LookRotation(Vector3 forward) => new() { forward = forward.normalized };
    /// <summary>
    /// This moves the facing direction in a straight line and renormalizes it, unlike Unity, which
    /// blends the four quaternion components.
    /// </summary>
    public static Quaternion Lerp(Quaternion a, Quaternion b, float t) =>
        LookRotation(a.forward - (a.forward - b.forward) * Math.Clamp(t, 0, 1));
}

public static class Debug {
    public static void Log(object message) => Console.WriteLine(message);
}

public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
