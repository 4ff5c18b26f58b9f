// Stand-in for the Unity engine's built-in components and services (UnityEngine): physics with sphere
// colliders, particles, animator, audio, time, input, cursor. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;
using Stubs;

namespace UnityEngine;

public enum ForceMode { Force, Impulse }
public enum CursorLockMode { None, Locked, Confined }

public class Rigidbody : Component
{
    public Vector3 velocity, angularVelocity;
    public bool useGravity = true, freezeRotation;

    public void AddTorque(float x, float y, float z, ForceMode mode) => angularVelocity += new Vector3(x, y, z);
}

public class Collider : Component { }

public class SphereCollider : Collider
{
    public float radius = 0.5f;
}

public class Collision
{
    public Collider collider;
}

public struct LayerMask
{
    public int value;
    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new LayerMask { value = value };
}

public static class Physics
{
    public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

    public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
        Object.FindObjectsOfType<SphereCollider>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && Touch(c, position, radius)).ToArray<Collider>();

    private static bool Touch(SphereCollider c, Vector3 position, float radius) => (c.transform.position - position).magnitude < c.radius + radius;

    // Moves the bodies (gravity, a floor at y = 0 with friction) and sends OnCollisionEnter at the first contact of two colliders.
    internal static void Step(float deltaTime)
    {
        foreach (Rigidbody r in Object.FindObjectsOfType<Rigidbody>())
        {
            if (r.useGravity) r.velocity += gravity * deltaTime;
            Vector3 p = r.transform.position + r.velocity * deltaTime;
            r.transform.position = p;
            if (p.y > 0) continue;
            // On the floor, friction slows the body by 6 units per second each second.
            Vector3 slide = new Vector3(r.velocity.x, 0, r.velocity.z);
            r.velocity = slide - slide.normalized * Math.Min(slide.magnitude, 6 * deltaTime);
            r.transform.position = new Vector3(p.x, 0, p.z);
        }
        SphereCollider[] colliders = Object.FindObjectsOfType<SphereCollider>();
        touching.RemoveWhere(pair => !colliders.Contains(pair.Item1) || !colliders.Contains(pair.Item2));
        for (int i = 0; i < colliders.Length; i++)
            for (int j = i + 1; j < colliders.Length; j++)
            {
                SphereCollider a = colliders[i], b = colliders[j];
                if (!(a.GetComponent<Rigidbody>() || b.GetComponent<Rigidbody>()) || !Touch(a, b.transform.position, b.radius)) touching.Remove((a, b));
                else if (touching.Add((a, b)))
                {
                    a.SendMessage("OnCollisionEnter", new Collision { collider = b });
                    b.SendMessage("OnCollisionEnter", new Collision { collider = a });
                }
            }
    }
}

public class ParticleSystem : Component
{
    // The shot's reach: how far and how many degrees to each side of its heading it hits.
    private const float range = 12, angle = 20;

    public bool isPlaying { get; private set; }
    public int particleCount { get; private set; }

    // Every active collider within reach, outside the object that this system belongs to, gets OnParticleCollision.
    public void Play()
    {
        if (!gameObject.activeInHierarchy) return;
        isPlaying = true;
        foreach (SphereCollider c in Object.FindObjectsOfType<SphereCollider>())
        {
            Vector3 to = c.transform.position - transform.position;
            if (c.transform.root != transform.root && to.magnitude < range + c.radius && Vector3.Angle(transform.forward, to) < angle)
                c.SendMessage("OnParticleCollision", gameObject);
        }
    }

    public void Emit(int count) => particleCount += count;
}

public class Animator : Component
{
    private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

    public void SetFloat(string name, float value) => parameters[name] = value;
    public void SetBool(string name, bool value) => parameters[name] = value ? 1 : 0;
    public void SetTrigger(string name) => SetBool(name, true);
    public float GetFloat(string name) => parameters.GetValueOrDefault(name);
    public bool GetBool(string name) => GetFloat(name) != 0;
}

public class AudioSource : Component
{
    public float pitch = 1;
    public bool isPlaying { get; private set; }
    public void Play() => isPlaying = true;
}

public class LineRenderer : Component
{
    public bool enabled = true;
    public float widthMultiplier = 1;
    private readonly Vector3[] positions = new Vector3[2];
    public void SetPosition(int index, Vector3 position) => positions[index] = position;
}

public class Material
{
    public Vector2 mainTextureOffset;
}

public class CanvasGroup : Component
{
    public float alpha = 1;
}

public static class Time
{
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
}

public static class Input
{
    internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
    internal static readonly HashSet<string> pressed = new HashSet<string>();

    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
    public static bool GetButtonDown(string buttonName) => pressed.Contains(buttonName);
}

public static class Cursor
{
    public static CursorLockMode lockState { get; set; }
    public static bool visible { get; set; } = true;
}

public static class Random
{
    private static readonly System.Random generator = new System.Random();
    public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
    public static int Range(int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);
}

public static class Debug
{
    public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
}

public static class Gizmos
{
    public static Color color { get; set; }
    public static void DrawWireSphere(Vector3 center, float radius) { }
}
