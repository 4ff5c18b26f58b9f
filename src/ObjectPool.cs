using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One pool of recycled instances per prefab. Spawn reuses a recycled instance or makes a new one;
/// Recycle hides an instance and keeps it for its prefab's next Spawn.
/// </summary>
public static class ObjectPool
{
    private static readonly Dictionary<Component, Stack<Component>> pools = new Dictionary<Component, Stack<Component>>();
    private static readonly Dictionary<Component, Component> prefabs = new Dictionary<Component, Component>();

    public static T Spawn<T>(this T prefab, Vector3 position, Quaternion rotation) where T : Component
    {
        if (!pools.ContainsKey(prefab)) pools[prefab] = new Stack<Component>();
        T obj = pools[prefab].Count > 0 ? (T)pools[prefab].Pop() : Object.Instantiate(prefab);
        prefabs[obj] = prefab;
        obj.transform.position = position;
        obj.transform.rotation = rotation;
        // Activating runs OnEnable, which resets the instance.
        obj.gameObject.SetActive(true);
        return obj;
    }

    public static void Recycle<T>(this T obj) where T : Component
    {
        obj.gameObject.SetActive(false);
        pools[prefabs[obj]].Push(obj);
    }
}
