// Stand-in for the Unity engine's built-in components and services (UnityEngine). Nothing is drawn or heard.
using System.Collections.Generic;
using System.Linq;
using Stubs;

namespace UnityEngine;

public enum ForceMode { Impulse }
public enum CursorLockMode { None, Locked }

public class Rigidbody : Component
{
    public Vector3 velocity, angularVelocity;
    public bool freezeRotation;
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
    private static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

    public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
        Object.FindObjectsOfType<SphereCollider>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && Touch(c, position, radius)).ToArray();

    private static bool Touch(SphereCollider c, Vector3 position, float radius) => (c.transform.position - position).magnitude < c.radius + radius;

    /// <summary>
    /// Gravity pulls every rigidbody and the ground is the plane y = 0, which Unity lacks; touching
    /// spheres only get OnCollisionEnter and pass through each other, with no collision response.
    /// </summary>
    internal static void Step(float deltaTime)
    {
        foreach (Rigidbody r in Object.FindObjectsOfType<Rigidbody>())
        {
            r.velocity += new Vector3(0, -9.81f * deltaTime, 0);
            Vector3 p = r.transform.position + r.velocity * deltaTime;
            if (p.y < 0) p.y = r.velocity.y = 0;
            r.transform.position = p;
        }
        SphereCollider[] colliders = Object.FindObjectsOfType<SphereCollider>();
        bool[] bodies = colliders.Select(c => (bool)c.GetComponent<Rigidbody>()).ToArray();
        touching.RemoveWhere(pair => !colliders.Contains(pair.Item1) || !colliders.Contains(pair.Item2));
        for (int i = 0; i < colliders.Length; i++)
            for (int j = i + 1; j < colliders.Length; j++)
            {
                SphereCollider a = colliders[i], b = colliders[j];
                if (!(bodies[i] || bodies[j]) || !Touch(a, b.transform.position, b.radius)) touching.Remove((a, b));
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
    public int particleCount { get; private set; }

    // Hits the colliders up to 12 ahead and 20 degrees aside, outside its own object.
    public void Play()
    {
        if (!gameObject.activeInHierarchy) return;
        foreach (SphereCollider c in Object.FindObjectsOfType<SphereCollider>())
        {
            Vector3 to = c.transform.position - transform.position;
            if (c.transform.root != transform.root && to.magnitude < 12 + c.radius && Vector3.Angle(transform.forward, to) < 20)
                c.SendMessage("OnParticleCollision", gameObject);
        }
    }

    /// <summary>
    /// The count only grows, whereas Unity's particles die after their lifetime.
    /// </summary>
    public void Emit(int count) => particleCount += count;
}

public class Animator : Component
{
    private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
    public void SetFloat(string name, float value) => parameters[name] = value;
    public void SetBool(string name, bool value) => parameters[name] = value ? 1 : 0;
    /// <summary>
    /// The trigger stays set, unlike Unity, where a transition consumes it.
    /// </summary>
    public void SetTrigger(string name) => SetBool(name, true);
    public float GetFloat(string name) => parameters.GetValueOrDefault(name);
    public bool GetBool(string name) => GetFloat(name) != 0;
}

public class AudioSource : Component
{
    public float pitch = 1;
    public bool isPlaying { get; private set; }
    /// <summary>
    /// isPlaying stays true for good, unlike Unity, which clears it when the clip ends.
    /// </summary>
    public void Play() => isPlaying = true;
}

public class LineRenderer : Component
{
    public bool enabled = true;
    public float widthMultiplier = 1;
    public void SetPosition(int index, Vector3 position) { }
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
    public static float deltaTime => Host.deltaTime;
}

public static class Input
{
    public static float GetAxis(string axisName) => Host.axes.GetValueOrDefault(axisName);
    public static bool GetButtonDown(string buttonName) => Host.pressed.Contains(buttonName);
}

public static class Cursor
{
    public static CursorLockMode lockState;
    public static bool visible;
}

public static class Random
{
    private static readonly System.Random generator = new System.Random();
    /// <summary>
    /// The upper bound is never reached, unlike Unity's float Range, which includes it.
    /// </summary>
    public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
    public static int Range(int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);
}

public static class Debug
{
    public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
}

public static class Gizmos
{
    public static Color color;
    public static void DrawWireSphere(Vector3 center, float radius) { }
}
