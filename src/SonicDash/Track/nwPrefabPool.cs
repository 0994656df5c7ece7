/*
 * Pools of reusable instances of prefabs. Each prefab the pool holds has a pool named after it;
 * Spawn hands out a free instance (making a new one when none is free) and Despawn takes it back,
 * inactive, under the pool's object. A pool identifier is the pool's name, so callers may keep it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class nwPrefabPool : MonoBehaviour
{
    public class PoolIdentifier
    {
        public string m_name;
    }

    [SerializeField]
    private List<GameObject> m_prefabs = new List<GameObject>();

    private readonly Dictionary<string, Stack<GameObject>> m_free = new Dictionary<string, Stack<GameObject>>();
    private readonly Dictionary<GameObject, Stack<GameObject>> m_spawned = new Dictionary<GameObject, Stack<GameObject>>();

    public void AddPrefab(GameObject prefab)
    {
        m_prefabs.Add(prefab);
    }

    public GameObject GetPrefab(string name)
    {
        return m_prefabs.Find(p => p != null && p.name == name);
    }

    public PoolIdentifier GetPool(string name)
    {
        if (GetPrefab(name) == null)
        {
            Debug.LogError("nwPrefabPool: no prefab named " + name + " in " + this.name);
            return null;
        }
        return new PoolIdentifier { m_name = name };
    }

    public GameObject Spawn(PoolIdentifier pool)
    {
        Stack<GameObject> free;
        if (!m_free.TryGetValue(pool.m_name, out free))
        {
            free = new Stack<GameObject>();
            m_free[pool.m_name] = free;
        }
        GameObject instance = null;
        while (instance == null && free.Count > 0)
        {
            instance = free.Pop();
        }
        if (instance == null)
        {
            instance = Instantiate(GetPrefab(pool.m_name), transform);
            instance.name = pool.m_name;
        }
        m_spawned[instance] = free;
        instance.SetActive(true);
        return instance;
    }

    public void Despawn(GameObject instance)
    {
        Stack<GameObject> free;
        if (instance == null || !m_spawned.TryGetValue(instance, out free))
        {
            return;
        }
        m_spawned.Remove(instance);
        instance.SetActive(false);
        instance.transform.SetParent(transform, false);
        free.Push(instance);
    }

    public void Despawn(GameObject instance, float delay)
    {
        StartCoroutine(DespawnAfter(instance, delay));
    }

    private IEnumerator DespawnAfter(GameObject instance, float delay)
    {
        yield return new WaitForSeconds(delay);
        Despawn(instance);
    }
}
