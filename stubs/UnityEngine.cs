// Stand-in for the Unity engine's core (UnityEngine): objects, components, the transform hierarchy,
// behaviours with their messages and coroutines, and the vector maths the game calls. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Stubs;

namespace UnityEngine;

public class Object
{
    public string name;

    public static implicit operator bool(Object exists) => exists != null;

    public static T[] FindObjectsOfType<T>() where T : Object =>
        Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

    // Copies the whole hierarchy with its components and points the references inside the copy at the copy.
    public static T Instantiate<T>(T original) where T : Object
    {
        var map = new Dictionary<Object, Object>();
        GameObject copy = (original as GameObject ?? (original as Component).gameObject).Copy(map, null);
        foreach (Component c in map.Values.OfType<Component>())
            for (Type type = c.GetType(); type != typeof(Object); type = type.BaseType)
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
        copy.Enable();
        return (T)map[original];
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public int layer;
    public readonly Transform transform;
    internal readonly List<Component> components = new List<Component>();
    private bool active = true;

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Host.objects.Add(this);
    }

    public bool activeSelf => active;
    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public T AddComponent<T>() where T : Component
    {
        T c = Activator.CreateInstance<T>();
        c.gameObject = this;
        components.Add(c);
        if (c is MonoBehaviour b && activeInHierarchy) b.Enable();
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public bool CompareTag(string tag) => this.tag == tag;

    // Deactivating stops the coroutines of the behaviours below.
    public void SetActive(bool value)
    {
        if (active == value) return;
        active = value;
        if (value) Enable();
        else Host.coroutines.RemoveAll(c => !c.owner.gameObject.activeInHierarchy);
    }

    // Calls the method on every behaviour of this object, private ones included; a missing receiver is no error.
    public void SendMessage(string methodName, object value = null)
    {
        foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) b.Call(methodName, value);
    }

    internal void Enable()
    {
        if (!activeInHierarchy) return;
        foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) b.Enable();
        foreach (Transform child in transform.children.ToArray()) child.gameObject.Enable();
    }

    internal GameObject Copy(Dictionary<Object, Object> map, Transform parent)
    {
        GameObject copy = new GameObject(name) { tag = tag, layer = layer, active = active };
        Transform t = copy.transform;
        map[this] = copy;
        map[transform] = t;
        (t.localPosition, t.localRotation, t.localScale) = (transform.localPosition, transform.localRotation, transform.localScale);
        if (parent) t.SetParent(parent, false);
        foreach (Component c in components.Where(c => c != transform))
        {
            Component k = c.Clone();
            if (k is MonoBehaviour b) b.awake = b.started = false;
            copy.components.Add(k);
            map[c] = k;
        }
        foreach (Transform child in transform.children) child.gameObject.Copy(map, t);
        return copy;
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    internal Component Clone() => (Component)MemberwiseClone();
}

// A child's position and rotation are kept relative to its parent, so it moves with it.
public class Transform : Component
{
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;
    internal readonly List<Transform> children = new List<Transform>();

    public Transform parent { get; private set; }
    public Transform root => parent ? parent.root : this;

    // Only worldPositionStays = false is served: the local position and rotation stay.
    public void SetParent(Transform parent, bool worldPositionStays)
    {
        this.parent = parent;
        parent.children.Add(this);
    }

    public Vector3 position
    {
        get => parent ? parent.position + parent.rotation * localPosition : localPosition;
        set => localPosition = parent ? Quaternion.Inverse(parent.rotation) * (value - parent.position) : value;
    }

    public Quaternion rotation
    {
        get => parent ? parent.rotation * localRotation : localRotation;
        set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
    }

    public Vector3 forward => rotation * Vector3.forward;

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
    private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
    internal bool awake, started;

    // Runs the routine to its first yield; the host resumes it.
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

    // Unity messages are found by name; a Start that returns a routine runs as a coroutine.
    internal void Call(string name, object value = null)
    {
        (Type, string) key = (GetType(), name);
        if (!methods.TryGetValue(key, out MethodInfo m))
            methods[key] = m = GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }) is IEnumerator routine) StartCoroutine(routine);
    }
}

public class Coroutine
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal double resumeAt;

    // Moves to the next yield: a WaitForSeconds waits its time, anything else one frame.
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
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public struct Vector2
{
    public float x, y;
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 right => new Vector3(1, 0, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);

    public float magnitude => MathF.Sqrt(Dot(this, this));
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a) => a * -1;
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
    public static Vector3 operator /(Vector3 a, float d) => a * (1 / d);

    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static float Angle(Vector3 from, Vector3 to) => MathF.Acos(Math.Clamp(Dot(from.normalized, to.normalized), -1, 1)) * 180 / MathF.PI;

    // Turns current toward target by at most maxRadiansDelta; its length moves by at most maxMagnitudeDelta.
    public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
    {
        float length = current.magnitude + Math.Clamp(target.magnitude - current.magnitude, -maxMagnitudeDelta, maxMagnitudeDelta);
        float angle = Angle(current, target) * MathF.PI / 180;
        Vector3 direction = angle <= maxRadiansDelta ? target : Quaternion.AngleAxis(maxRadiansDelta * 180 / MathF.PI, Cross(current, target)) * current;
        return direction.normalized * length;
    }
}

public struct Quaternion
{
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    public static Quaternion AngleAxis(float angle, Vector3 axis)
    {
        float half = angle * MathF.PI / 360;
        Vector3 v = axis.normalized * MathF.Sin(half);
        return new Quaternion(v.x, v.y, v.z, MathF.Cos(half));
    }

    // Unity's order: z, then x, then y.
    public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
    public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

    public static Quaternion LookRotation(Vector3 forward) =>
        Euler(-MathF.Asin(forward.normalized.y) * 180 / MathF.PI, MathF.Atan2(forward.x, forward.z) * 180 / MathF.PI, 0);

    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

    public Vector3 eulerAngles => new Vector3(
        Degrees(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
        Degrees(MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
        Degrees(MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));

    private static float Degrees(float radians) => (radians * 180 / MathF.PI + 360) % 360;

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        Vector3 u = new Vector3(q.x, q.y, q.z), t = 2 * Vector3.Cross(u, v);
        return v + q.w * t + Vector3.Cross(u, t);
    }
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color red => new Color(1, 0, 0);
    public static Color yellow => new Color(1, 0.92f, 0.016f);
}
