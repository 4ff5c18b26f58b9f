// Stand-in for the editor's player loop (not Unity API): runs frames, takes input, clears the world.
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Stubs;

public static class Host
{
    public const float deltaTime = 0.02f;
    internal static double time;
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

    // The axes held and the buttons pressed this frame.
    public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
    public static readonly HashSet<string> pressed = new HashSet<string>();

    /// <summary>
    /// Every frame lasts exactly 0.02 s with one FixedUpdate and one physics step, where Unity's
    /// frame time varies and fixed steps may run zero or several times.
    /// </summary>
    public static void Frame()
    {
        Time.time = (float)(time += deltaTime);
        foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
            if (!b.started)
            {
                b.started = true;
                b.Call("Start");
            }
        Send("FixedUpdate");
        Physics.Step(deltaTime);
        Send("Update");
        foreach (Coroutine c in coroutines.ToArray())
            if (coroutines.Contains(c) && time >= c.resumeAt - 1e-4 && !c.Step()) coroutines.Remove(c);
        DOTween.Update(deltaTime);
        Send("LateUpdate");
        pressed.Clear();
    }

    private static void Send(string message)
    {
        foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
            if (b.started && b.gameObject.activeInHierarchy) b.Call(message);
    }

    public static void Clear()
    {
        objects.Clear();
        coroutines.Clear();
        DOTween.tweens.Clear();
        time = 0;
    }
}
