/*
 * Keeps the asset bundles the game asks for, by bundle name (Contents). A bundle loads after the
 * bundle it requires, from the address the server hands out at login (ServerURLs.BundleAddress);
 * the bundle's content is a blank placeholder. A bundle fetched from the server is the latest;
 * UpdateToLatest fetches one that is not. Unloading can take the required bundles too.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// All bundle state lives in the static s_contents, so every handle and caller shares one
/// AssetBundleRef per bundle name; UpdateToLatest is the one instance method, so it needs the
/// singleton while the rest are called on the class.
/// </summary>
public class AssetBundleManager : MonoSingleton<AssetBundleManager>
{
    /// <summary>
    /// The state of one bundle name; m_requiredBundle links it to the bundle it needs, which can
    /// itself need another, forming a chain.
    /// </summary>
    public class AssetBundleRef
    {
        public string m_name;
        public int m_crc;
        public AssetBundleRef m_requiredBundle;
        public AssetBundle m_assetBundle;
        public bool m_isLatest;
        public bool m_loadInProgress;

        /// <summary>
        /// This is recursive down the chain: for A requiring B requiring C, A is ready only when A,
        /// B and C are all loaded.
        /// </summary>
        public bool IsRequiredBundleReady { get { return m_requiredBundle == null || m_requiredBundle.IsReady; } }
        public bool IsReady { get { return IsLoaded && IsRequiredBundleReady; } }
        public bool IsLatest { get { return m_isLatest; } }
        /// <summary>
        /// True while a fetch runs for a bundle that has not yet been fetched successfully.
        /// </summary>
        public bool IsLatestPending { get { return m_loadInProgress && !m_isLatest; } }
        public bool IsLoaded { get { return m_assetBundle != null; } }
    }

    /// <summary>
    /// Entries are only added, by GetRef; Unload clears the loaded bundle but keeps the entry and
    /// its m_isLatest.
    /// </summary>
    private static readonly Dictionary<string, AssetBundleRef> s_contents = new Dictionary<string, AssetBundleRef>();

    public static IDictionary<string, AssetBundleRef> Contents { get { return s_contents; } }

    // The handle of a bundle of the catalog, and of the bundle it requires.
    public static AssetBundleHandle GetBundle(AssetBundleCatalog catalog, AssetBundleCatalog.AssetBundleData data)
    {
        return new AssetBundleHandle(GetRef(catalog, data));
    }

    private static AssetBundleRef GetRef(AssetBundleCatalog catalog, AssetBundleCatalog.AssetBundleData data)
    {
        AssetBundleRef bundle;
        // The new entry is stored before its required bundle is resolved, so a name met again
        // during that recursion returns this entry. The CRC and required bundle come from the
        // first data seen for a name; later data with the same name does not change them.
        if (!s_contents.TryGetValue(data.BundleName, out bundle))
        {
            bundle = new AssetBundleRef();
            bundle.m_name = data.BundleName;
            bundle.m_crc = data.CRC;
            s_contents[data.BundleName] = bundle;
            // An empty RequiredBundle, or a name for which the catalog returns null, leaves
            // m_requiredBundle null.
            AssetBundleCatalog.AssetBundleData required = string.IsNullOrEmpty(data.RequiredBundle) ? null : catalog.GetAssetBundleDataForBundleName(data.RequiredBundle);
            bundle.m_requiredBundle = required != null ? GetRef(catalog, required) : null;
        }
        return bundle;
    }

    /// <summary>
    /// Loads the required chain first, deepest bundle first, then waits out any running fetch
    /// instead of starting a second one. A failed fetch leaves IsLoaded false and ends without an
    /// error, so callers check IsLoaded or IsReady.
    /// </summary>
    public static IEnumerator Load(AssetBundleRef bundle)
    {
        if (bundle.m_requiredBundle != null)
        {
            yield return Load(bundle.m_requiredBundle);
        }
        while (bundle.m_loadInProgress)
        {
            yield return null;
        }
        if (!bundle.IsLoaded)
        {
            yield return Fetch(bundle);
        }
    }

    /// <summary>
    /// Because m_isLatest is left set, an unloaded bundle still counts as latest: UpdateToLatest
    /// skips it, while Load fetches it again because IsLoaded is false.
    /// </summary>
    public static void Unload(AssetBundleRef bundle, bool unloadRequiredBundles, bool unloadAllLoadedObjects)
    {
        if (bundle.m_assetBundle != null)
        {
            Object.Destroy(bundle.m_assetBundle);
            bundle.m_assetBundle = null;
        }
        if (unloadRequiredBundles && bundle.m_requiredBundle != null)
        {
            Unload(bundle.m_requiredBundle, true, unloadAllLoadedObjects);
        }
    }

    public static void UnloadAll(AssetBundleRef bundle, bool unloadRequiredBundles)
    {
        Unload(bundle, unloadRequiredBundles, true);
    }

    /// <summary>
    /// Unlike Load, this does not load the required bundles first.
    /// </summary>
    public IEnumerator UpdateToLatest(AssetBundleRef bundle)
    {
        if (!bundle.IsLatest && !bundle.m_loadInProgress)
        {
            yield return Fetch(bundle);
        }
    }

    /// <summary>
    /// m_loadInProgress is set before the request and cleared on both outcomes; Load's wait loop
    /// polls it.
    /// </summary>
    private static IEnumerator Fetch(AssetBundleRef bundle)
    {
        bundle.m_loadInProgress = true;
        HLNetHTTPRequest request = HLNetHTTPRequest.CreateGetRequest(ServerURLs.BundleAddress + bundle.m_name);
        yield return request.Wait();
        if (request.exception == null && request.response != null && request.response.status == 200)
        {
            // On success the old bundle object is destroyed before the new one replaces it, and
            // the required bundles are left alone; on failure the old bundle stays loaded and
            // m_isLatest is unchanged.
            Unload(bundle, false, false);
            bundle.m_assetBundle = new AssetBundle();
            bundle.m_assetBundle.name = bundle.m_name;
            bundle.m_isLatest = true;
        }
        else
        {
            HLOutput.LogWarning("AssetBundleManager: bundle " + bundle.m_name + " could not be fetched");
        }
        bundle.m_loadInProgress = false;
    }
}
