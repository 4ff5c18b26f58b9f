using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Pools the instances of each prefab. Recycle hides an instance; Spawn reuses a hidden instance of
/// the prefab, or makes a new one.
/// </summary>
public static class ObjectPool
{
    private static readonly Dictionary<Component, Component> prefabs = new Dictionary<Component, Component>();

    public static T Spawn<T>(this T prefab, Vector3 position, Quaternion rotation) where T : Component
    {
        T obj = (T)prefabs.Keys.FirstOrDefault(o => prefabs[o] == prefab && !o.gameObject.activeSelf);
        if (!obj) obj = Object.Instantiate(prefab);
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
    }
}
