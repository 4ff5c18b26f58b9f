// Stand-in for the Unity engine's core (UnityEngine): objects, components, the transform hierarchy,
// behaviours with their messages and coroutines, and the vector maths the game calls. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Stubs;
using N = System.Numerics;

namespace UnityEngine;

public class Object
{
    internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    public string name;

    /// <summary>
    /// Only null counts as false here, while Unity's objects also convert to false once destroyed.
    /// </summary>
    public static implicit operator bool(Object exists) => exists != null;

    public static T[] FindObjectsOfType<T>() where T : Object =>
        Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

    // Copies the object with its children, pointing the references inside the copy at the copy.
    public static T Instantiate<T>(T original) where T : Object
    {
        var map = new Dictionary<Object, Object>();
        // A GameObject original fails here, since it is cast to Component, whereas Unity copies
        // GameObjects too.
        GameObject copy = (original as Component).gameObject.Copy(map);
        foreach (Component c in map.Values.OfType<Component>())
            foreach (FieldInfo f in c.GetType().GetFields(Members))
                if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
        copy.Enable();
        return (T)map[original];
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public int layer;
    internal readonly List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        AddComponent<Transform>();
        Host.objects.Add(this);
    }

    public Transform transform => (Transform)components[0];
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

    public T AddComponent<T>() where T : Component
    {
        T c = Activator.CreateInstance<T>();
        c.gameObject = this;
        components.Add(c);
        if (c is MonoBehaviour b && activeInHierarchy) b.Enable();
        return c;
    }

    /// <summary>
    /// Deactivating stops the object's coroutines but sends no OnDisable, unlike Unity.
    /// </summary>
    public void SetActive(bool value)
    {
        if (activeSelf == value) return;
        activeSelf = value;
        if (value) Enable();
        else Host.coroutines.RemoveAll(c => !c.owner.gameObject.activeInHierarchy);
    }

    internal void Enable()
    {
        if (!activeInHierarchy) return;
        foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) b.Enable();
        foreach (Transform child in transform.children.ToArray()) child.gameObject.Enable();
    }

    // The copied components' references are pointed at the copy afterwards.
    internal GameObject Copy(Dictionary<Object, Object> map)
    {
        GameObject copy = new GameObject(name) { tag = tag, layer = layer, activeSelf = activeSelf };
        map[this] = copy;
        copy.components.Clear();
        foreach (Component c in components)
        {
            // Every field is copied shallowly, private ones included, and arrays or lists are
            // shared with the original; Unity copies only serialized fields and gives their arrays
            // and lists copies of their own.
            Component k = (Component)c.Clone();
            if (k is MonoBehaviour b) b.awake = b.started = false;
            copy.components.Add(k);
            map[c] = k;
        }
        copy.transform.children = transform.children.Select(child => child.gameObject.Copy(map).transform).ToList();
        return copy;
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.components.OfType<T>().FirstOrDefault();
    public bool CompareTag(string tag) => gameObject.tag == tag;

    // Calls every behaviour of the object that has the method; a missing receiver is no error.
    public void SendMessage(string methodName, object value = null)
    {
        foreach (MonoBehaviour b in gameObject.components.OfType<MonoBehaviour>().ToArray()) b.Call(methodName, value);
    }

    internal object Clone() => MemberwiseClone();
}

public class Transform : Component
{
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;
    internal List<Transform> children = new List<Transform>();
    public Transform parent { get; private set; }
    public Transform root => parent ? parent.root : this;
    public Vector3 forward => rotation * Vector3.forward;

    // Only worldPositionStays = false is served: the local position and rotation stay.
    public void SetParent(Transform parent, bool worldPositionStays)
    {
        this.parent = parent;
        parent.children.Add(this);
    }

    public Vector3 position
    {
        // Parent scale is ignored in both directions, unlike Unity, whose world position includes
        // it.
        get => parent ? parent.position + parent.rotation * localPosition : localPosition;
        set => localPosition = parent ? Quaternion.Inverse(parent.rotation) * (value - parent.position) : value;
    }

    public Quaternion rotation
    {
        get => parent ? parent.rotation * localRotation : localRotation;
        set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
    }

    public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

    public void RotateAround(Vector3 point, Vector3 axis, float angle)
    {
        Quaternion q = Quaternion.AngleAxis(angle, axis);
        position = point + q * (position - point);
        rotation = q * rotation;
    }
}

public class MonoBehaviour : Component
{
    internal bool awake, started;

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        Coroutine c = new Coroutine { owner = this, routine = routine };
        if (c.Step()) Host.coroutines.Add(c);
        return c;
    }

    internal void Enable()
    {
        if (!awake) Call("Awake");
        awake = true;
        Call("OnEnable");
    }

    // A Start that returns a routine runs as a coroutine.
    internal void Call(string name, object value = null)
    {
        MethodInfo m = GetType().GetMethod(name, Members);
        if (m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }) is IEnumerator routine) StartCoroutine(routine);
    }
}

public class Coroutine
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal double resumeAt;

    // A WaitForSeconds waits its time, anything else one frame.
    internal bool Step()
    {
        if (!routine.MoveNext()) return false;
        resumeAt = Host.time + ((routine.Current as WaitForSeconds)?.seconds ?? Host.deltaTime / 2);
        return true;
    }
}

public class WaitForSeconds
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public struct Vector2
{
    public float x, y;
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public float magnitude => MathF.Sqrt(Dot(this, this));
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => a * (1 / d);

    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static float Angle(Vector3 from, Vector3 to) => MathF.Acos(Math.Clamp(Dot(from.normalized, to.normalized), -1, 1)) * 180 / MathF.PI;

    public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
    {
        float length = current.magnitude + Math.Clamp(target.magnitude - current.magnitude, -maxMagnitudeDelta, maxMagnitudeDelta);
        float degrees = maxRadiansDelta * 180 / MathF.PI;
        return (Angle(current, target) <= degrees ? target : Quaternion.AngleAxis(degrees, Cross(current, target)) * current).normalized * length;
    }
}

public struct Quaternion
{
    private readonly N.Quaternion q;
    private Quaternion(N.Quaternion q) => this.q = q;

    public static Quaternion identity => new Quaternion(N.Quaternion.Identity);
    public static Quaternion AngleAxis(float angle, Vector3 axis) =>
        new Quaternion(N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(new N.Vector3(axis.x, axis.y, axis.z)), angle * MathF.PI / 180));
    public static Quaternion Euler(float x, float y, float z) => new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * MathF.PI / 180, x * MathF.PI / 180, z * MathF.PI / 180));
    public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);
    public static Quaternion LookRotation(Vector3 forward) => Euler(-Degrees(MathF.Asin(forward.normalized.y)), Degrees(MathF.Atan2(forward.x, forward.z)), 0);
    public static Quaternion Inverse(Quaternion r) => new Quaternion(N.Quaternion.Inverse(r.q));
    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);

    public static Vector3 operator *(Quaternion r, Vector3 v)
    {
        N.Vector3 t = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), r.q);
        return new Vector3(t.X, t.Y, t.Z);
    }

    public Vector3 eulerAngles => new Vector3(
        Degrees(MathF.Asin(Math.Clamp(2 * (q.W * q.X - q.Y * q.Z), -1, 1))),
        Degrees(MathF.Atan2(2 * (q.X * q.Z + q.W * q.Y), 1 - 2 * (q.X * q.X + q.Y * q.Y))),
        Degrees(MathF.Atan2(2 * (q.X * q.Y + q.W * q.Z), 1 - 2 * (q.X * q.X + q.Z * q.Z))));

    private static float Degrees(float radians) => (radians * 180 / MathF.PI + 360) % 360;
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b) => (this.r, this.g, this.b, a) = (r, g, b, 1);
    public static Color red => new Color(1, 0, 0);
    public static Color yellow => new Color(1, 0.92f, 0.016f);
}
