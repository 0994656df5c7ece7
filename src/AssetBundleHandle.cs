/*
 * Wraps one bundle reference held by the manager, forwarding state queries to it and load, unload
 * and update calls to the manager. Load and UpdateToLatest start their work as coroutines on the
 * manager singleton and yield until those finish.
 */
using System.Collections;

public class AssetBundleHandle
{
    private AssetBundleManager.AssetBundleRef m_ref; public AssetBundleManager.AssetBundleRef Ref { get => m_ref;}

    public AssetBundleHandle(AssetBundleManager.AssetBundleRef assetBundleRef) 
    {
        m_ref = assetBundleRef;
    }

    public bool IsRequiredBundleReady { get => m_ref.IsRequiredBundleReady; }
    public bool IsReady { get => m_ref.IsReady; }
    public bool IsLatest { get => m_ref.IsLatest; }
    public bool IsLatestPending { get => m_ref.IsLatestPending; }
    public bool IsLoaded { get => m_ref.IsLoaded; }
    public UnityEngine.AssetBundle Bundle { get => m_ref.m_assetBundle; }
    public int CRC { get => m_ref.m_crc; }

    public IEnumerator Load()
    {
        // Yielding the started coroutine makes the caller's coroutine wait until the load
        // completes.
        yield return MonoSingleton<AssetBundleManager>.Instance.StartCoroutine(AssetBundleManager.Load(m_ref));
    }

    public void Unload(bool unloadRequiredBundles = false)
    {
        // The optional flag also unloads the bundles this one requires.
        AssetBundleManager.Unload(m_ref, unloadRequiredBundles, false);
    }

    public void UnloadAll(bool unloadRequiredBundles = false)
    {
        AssetBundleManager.UnloadAll(m_ref, unloadRequiredBundles);
    }

    public IEnumerator UpdateToLatest()
    {
        // Same pattern as Load: the caller waits until the manager's update of this bundle has
        // finished.
        yield return MonoSingleton<AssetBundleManager>.Instance.StartCoroutine(MonoSingleton<AssetBundleManager>.Instance.UpdateToLatest(m_ref));
    }
}
