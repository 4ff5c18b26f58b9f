// Stand-in for the editor's player loop (not Unity API): runs one frame at a time in Unity's order, takes the
// host's input, and clears the world between tests.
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

    public static void SetAxis(string axisName, float value) => Input.axes[axisName] = value;
    public static void Press(string buttonName) => Input.pressed.Add(buttonName);

    // Start before a behaviour's first update, then FixedUpdate, physics, Update, coroutines, tweens, LateUpdate.
    public static void Frame()
    {
        Time.time = (float)(time += deltaTime);
        Time.deltaTime = deltaTime;
        foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
            if (!b.started) b.Begin();
        Send("FixedUpdate");
        Physics.Step(deltaTime);
        Send("Update");
        foreach (Coroutine c in coroutines.ToArray())
            if (coroutines.Contains(c) && time >= c.resumeAt - 1e-4 && !c.Step()) coroutines.Remove(c);
        DOTween.Update(deltaTime);
        Send("LateUpdate");
        Input.pressed.Clear();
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
        Input.axes.Clear();
        time = 0;
        Cursor.lockState = CursorLockMode.None;
    }
}
