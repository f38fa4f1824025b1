// A plain stand-in for the Unity engine, which is not on this machine: the members the scripts
// call, and Engine, the game's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => default;
    public float magnitude => MathF.Sqrt(Dot(this, this));
    internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
        Vector3 step = target - current;
        float distance = step.magnitude;
        return distance <= maxDistanceDelta ? target : current + step * (maxDistanceDelta / distance);
    }
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion
{
    internal Vector3 v;
    internal float w;
    public static Quaternion AngleAxis(float angle, Vector3 axis) => new Quaternion { v = axis * MathF.Sin(angle * MathF.PI / 360), w = MathF.Cos(angle * MathF.PI / 360) };
    public static Quaternion Inverse(Quaternion q) => new Quaternion { v = q.v * -1, w = q.w };
    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { v = b.v * a.w + a.v * b.w + Vector3.Cross(a.v, b.v), w = a.w * b.w - Vector3.Dot(a.v, b.v) };
    public static Vector3 operator *(Quaternion q, Vector3 v) => (q * new Quaternion { v = v } * Inverse(q)).v;
}

public struct LayerMask
{
    public int value;
}

public struct RaycastHit
{
    public Rigidbody rigidbody;
}

public class TooltipAttribute : Attribute
{
    public TooltipAttribute(string tooltip) { }
}

public class WaitForSeconds
{
    internal float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public static class Time
{
    public static float deltaTime = 0.02f;
}

public class GameObject
{
    public string name;
    public int layer;
    public Transform transform { get; }
    internal readonly List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public static GameObject Find(string name) => Engine.objects.Find(g => g.name == name);

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// Unlike Unity, whose SendMessage by default reports an error when no component has the method
    /// and lets a method without parameters ignore the value, this stub silently skips components
    /// without the method, and passing a value to a parameterless method makes the reflection call
    /// throw.
    /// </summary>
    public void SendMessage(string methodName, object value = null)
    {
        foreach (Component c in components.ToList())
        {
            c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, value == null ? null : new[] { value });
        }
    }
}

public class Component
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string name => gameObject.name;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    public Transform parent;
    public Vector3 localPosition;
    Quaternion localRotation = new Quaternion { w = 1 };

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
    }

    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    public Vector3 up => rotation * new Vector3(0, 1, 0);
    public Vector3 forward => rotation * new Vector3(0, 0, 1);

    /// <summary>
    /// Only direct children with an exactly matching name are found, whereas Unity's Transform.Find
    /// also accepts a slash-separated path to a deeper descendant.
    /// </summary>
    public Transform Find(string name) => Engine.objects.Find(g => g.transform.parent == this && g.name == name)?.transform;
}

/// <summary>
/// Unity's Collider is abstract and has no size; here it is a concrete component treated as an
/// axis-aligned box.
/// </summary>
public class Collider : Component
{
    public Vector3 size = new Vector3(1, 1, 1);
}

public class Rigidbody : Component
{
    public Vector3 velocity, angularVelocity;
    public float mass = 1;
    public bool useGravity = true;
    internal Vector3 force;

    public void AddForce(Vector3 force) { this.force += force; }
}

public class MonoBehaviour : Component
{
    public void StartCoroutine(IEnumerator routine) { Engine.Resume(routine); }
}

public static class Physics
{
    public static Vector3 gravity = new Vector3(0, -9.81f, 0);

    // The nearest axis-aligned box on the mask's layers, by a slab test.
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
    {
        Collider nearest = null;
        Vector3 d = direction * (1 / direction.magnitude);
        foreach (Collider c in Engine.objects.Where(g => (layerMask & 1 << g.layer) != 0).SelectMany(g => g.components.OfType<Collider>()))
        {
            Vector3 o = origin - c.transform.position;
            // Starting near at 0 makes a ray whose origin lies inside a box hit it at distance 0,
            // whereas Unity's raycasts do not detect colliders that contain the origin.
            float near = 0, far = maxDistance;
            foreach ((float s, float v, float half) in new[] { (o.x, d.x, c.size.x / 2), (o.y, d.y, c.size.y / 2), (o.z, d.z, c.size.z / 2) })
            {
                float t1 = (-half - s) / v, t2 = (half - s) / v;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near <= far)
            {
                maxDistance = near;
                nearest = c;
            }
        }
        hitInfo = new RaycastHit { rigidbody = nearest?.GetComponent<Rigidbody>() ?? nearest?.transform.parent?.GetComponent<Rigidbody>() };
        return nearest != null;
    }
}

public static class Engine
{
    internal static readonly List<GameObject> objects = new();
    static readonly Dictionary<IEnumerator, float> waiting = new();

    public static void Clear()
    {
        objects.Clear();
        waiting.Clear();
    }

    // Each step: FixedUpdate on every script, the rigidbodies move, Update each frame, then coroutines.
    public static void Step(int steps = 1, int framesPerStep = 1)
    {
        for (int i = 0; i < steps; i++)
        {
            objects.ToList().ForEach(g => g.SendMessage("FixedUpdate"));
            foreach (Rigidbody b in objects.SelectMany(g => g.components.OfType<Rigidbody>()))
            {
                b.velocity += ((b.useGravity ? Physics.gravity : Vector3.zero) + b.force * (1 / b.mass)) * Time.deltaTime;
                b.force = Vector3.zero;
                b.transform.position += b.velocity * Time.deltaTime;
            }
            for (int f = 0; f < framesPerStep; f++)
            {
                objects.ToList().ForEach(g => g.SendMessage("Update"));
            }
            waiting.Keys.ToList().Where(r => (waiting[r] -= Time.deltaTime) <= 0).ToList().ForEach(Resume);
        }
    }

    internal static void Resume(IEnumerator routine)
    {
        waiting.Remove(routine);
        if (routine.MoveNext())
        {
            waiting[routine] = (routine.Current as WaitForSeconds)?.seconds ?? 0;
        }
    }
}
