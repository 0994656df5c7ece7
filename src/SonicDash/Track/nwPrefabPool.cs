/*
 * Pools of reusable instances of prefabs. Each prefab the pool holds has a pool named after it;
 * Spawn hands out a free instance (making a new one when none is free) and Despawn takes it back,
 * inactive, under the pool's object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class nwPrefabPool : MonoBehaviour
{
    public class PoolIdentifier
    {
        public GameObject m_prefab;
        public readonly Stack<GameObject> m_free = new Stack<GameObject>();
    }

    [SerializeField]
    private List<GameObject> m_prefabs = new List<GameObject>();

    private readonly Dictionary<string, PoolIdentifier> m_pools = new Dictionary<string, PoolIdentifier>();
    private readonly Dictionary<GameObject, PoolIdentifier> m_spawned = new Dictionary<GameObject, PoolIdentifier>();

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
        PoolIdentifier pool;
        if (!m_pools.TryGetValue(name, out pool))
        {
            GameObject prefab = GetPrefab(name);
            if (prefab == null)
            {
                Debug.LogError("nwPrefabPool: no prefab named " + name + " in " + this.name);
                return null;
            }
            pool = new PoolIdentifier();
            pool.m_prefab = prefab;
            m_pools[name] = pool;
        }
        return pool;
    }

    public GameObject Spawn(PoolIdentifier pool)
    {
        GameObject instance = null;
        while (instance == null && pool.m_free.Count > 0)
        {
            instance = pool.m_free.Pop();
        }
        if (instance == null)
        {
            instance = Instantiate(pool.m_prefab, transform);
            instance.name = pool.m_prefab.name;
        }
        m_spawned[instance] = pool;
        instance.SetActive(true);
        return instance;
    }

    public void Despawn(GameObject instance)
    {
        PoolIdentifier pool;
        if (instance == null || !m_spawned.TryGetValue(instance, out pool))
        {
            return;
        }
        m_spawned.Remove(instance);
        instance.SetActive(false);
        instance.transform.SetParent(transform, false);
        pool.m_free.Push(instance);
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
