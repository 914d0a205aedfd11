// Stand-in for the TrashMan object-pooling library: one pool of inactive copies per prefab, found by prefab or by name.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The component that marks a prefab as poolable.
public class TrashManRecyclableObject : MonoBehaviour
{
}

// One pool: the prefab, how many copies to make up front, and the copies waiting to be spawned.
public class TrashManRecycleBin
{
    public GameObject prefab;
    public int instancesToPreallocate = 1;
    internal readonly Stack<GameObject> inactive = new Stack<GameObject>();

    public TrashManRecycleBin(TrashManRecyclableObject prefab)
    {
        this.prefab = prefab.gameObject;
    }

    internal GameObject MakeCopy()
    {
        GameObject copy = (GameObject)Object.Instantiate(prefab);
        copy.name = prefab.name;
        TrashMan.owners[copy] = this;
        return copy;
    }
}

public static class TrashMan
{
    static readonly Dictionary<string, TrashManRecycleBin> bins = new Dictionary<string, TrashManRecycleBin>();
    internal static readonly Dictionary<GameObject, TrashManRecycleBin> owners =
        new Dictionary<GameObject, TrashManRecycleBin>(ReferenceEqualityComparer.Instance);
    static TrashManTimer timer;

    static TrashMan()
    {
        Host.Resetting += () =>
        {
            bins.Clear();
            owners.Clear();
            timer = null;
        };
    }

    // A bin for a prefab name already pooled replaces the old one (a scene loaded anew brings its own prefabs).
    public static void manageRecycleBin(TrashManRecycleBin bin)
    {
        List<GameObject> gone = new List<GameObject>();
        foreach (GameObject go in owners.Keys)
        {
            if (!go)
            {
                gone.Add(go);
            }
        }
        foreach (GameObject go in gone)
        {
            owners.Remove(go);
        }
        bins[bin.prefab.name] = bin;
        for (int i = 0; i < bin.instancesToPreallocate; i++)
        {
            GameObject copy = bin.MakeCopy();
            copy.SetActive(false);
            bin.inactive.Push(copy);
        }
    }

    public static GameObject spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        TrashManRecycleBin bin;
        if (bins.TryGetValue(prefab.name, out bin) && bin.prefab == prefab)
        {
            return Spawn(bin, position, rotation);
        }
        return (GameObject)Object.Instantiate(prefab, position, rotation);
    }

    public static GameObject spawn(string prefabName, Vector3 position, Quaternion rotation)
    {
        TrashManRecycleBin bin;
        if (!bins.TryGetValue(prefabName, out bin))
        {
            Debug.LogError("TrashMan: no recycle bin for " + prefabName);
            return null;
        }
        return Spawn(bin, position, rotation);
    }

    // Copies destroyed by a scene load are dropped; a pool with none left makes a new copy.
    static GameObject Spawn(TrashManRecycleBin bin, Vector3 position, Quaternion rotation)
    {
        GameObject go = null;
        while (!go && bin.inactive.Count > 0)
        {
            go = bin.inactive.Pop();
        }
        if (!go)
        {
            go = bin.MakeCopy();
        }
        go.transform.position = position;
        go.transform.rotation = rotation;
        go.SetActive(true);
        return go;
    }

    public static void despawn(GameObject go)
    {
        if (!go)
        {
            return;
        }
        TrashManRecycleBin bin;
        if (!owners.TryGetValue(go, out bin))
        {
            Object.Destroy(go);
            return;
        }
        if (go.activeSelf)
        {
            go.SetActive(false);
            bin.inactive.Push(go);
        }
    }

    // Runs on scaled time from a hidden object of the current scene; a scene load ends pending delays with it.
    public static void despawnAfterDelay(GameObject go, float delay)
    {
        if (!timer)
        {
            timer = new GameObject("TrashMan").AddComponent<TrashManTimer>();
        }
        timer.StartCoroutine(DespawnLater(go, delay));
    }

    static IEnumerator DespawnLater(GameObject go, float delay)
    {
        yield return new WaitForSeconds(delay);
        despawn(go);
    }
}

public class TrashManTimer : MonoBehaviour
{
}
