/*
 * Maps asset paths and bundle names to serialized bundle records. The list of AssetBundleData is
 * serialized in the asset, while the asset-path dictionary is not serialized and is rebuilt in
 * OnEnable from every bundle's asset list. Path lookups then go through that dictionary.
 * Bundle-name and base-name queries scan the list in order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AssetBundleCatalog : ScriptableObject
{
    [System.Serializable]
    public class AssetBundleData
    {
        public string BundleName
        {
            // An index of -1 means the bundle is not split, so the plain name is used; otherwise
            // the index is appended with underscores, e.g. name "ui" and index 2 give "ui_2_".
            get => BundleIndex == -1 ? m_bundleName : $"{m_bundleName}_{m_bundleIndex}_";
        }

        public string BundleBaseName { get => m_bundleName; }
        public int BundleIndex { get => m_bundleIndex; }
        public int CRC { get => m_bundleCRC; }
        public bool CriticalDownload { get => m_criticalDownload; }

        public string Key { get => m_requiredKey; }

        public string Tag { get => m_tag; }
        /// <summary>
        /// Returns the live list, so entries added through it become part of the serialized record
        /// and are picked up by the lookup on the next OnEnable.
        /// </summary>
        public List<string> Assets { get => m_bundleAssets; }
        public string RequiredBundle { get => m_requiredBundle; }
        public string HiResBundle { get => m_hiResBundle; }
        public bool IsCommon { get => m_isCommon; }

        public AssetBundleData(string name, int bundleIndex, int crc, bool criticalDownload, string key, string tag, string requiredBundle, bool isCommon)
        {
            m_bundleName = name;
            m_bundleIndex = bundleIndex;
            m_bundleCRC = crc;
            m_criticalDownload = criticalDownload;
            m_requiredKey = key;
            m_tag = tag;
            m_requiredBundle = requiredBundle;
            m_isCommon = isCommon;
            // The constructor takes no hi-res bundle or asset list, so both start empty.
            m_hiResBundle = string.Empty;
        }

        [SerializeField] string m_bundleName;
        [SerializeField] int m_bundleIndex;
        [SerializeField] int m_bundleCRC;
        [SerializeField] bool m_criticalDownload;

        [SerializeField] string m_requiredKey;

        [SerializeField] string m_tag;

        [SerializeField] List<string> m_bundleAssets = new List<string>();
        [SerializeField] string m_requiredBundle;
        [SerializeField] string m_hiResBundle;

        [SerializeField] bool m_isCommon;
    }

    public List<AssetBundleData> Bundles { get => m_bundles; }

    void OnEnable()
    {
        // quick validation: there should not be any repetition of asset path
        for (int i = 0; i < m_bundles.Count;i++)
        {
            for(int j = 0; j < m_bundles[i].Assets.Count;j++)
            {
                // Dictionary.Add throws on a key already present, so an asset path listed in two
                // bundles, or twice in one, stops the lookup from being built past that point.
                m_assetLookup.Add(m_bundles[i].Assets[j],m_bundles[i]);
            }
        }
    }

    /// <summary>
    /// Exact, case-sensitive match on the asset path; yields null when the path is in no bundle.
    /// </summary>
    public AssetBundleData GetAssetBundleDataForAssetName(string assetName)
    {
        AssetBundleData result = null;

        if (!m_assetLookup.TryGetValue(assetName, out result))
        {
            return null;
        }

        return result;
    }

    public AssetBundleData GetAssetBundleDataForBundleName(string bundleName)
    {
        // Compares against the composed BundleName, so a split bundle must be asked for with its
        // index suffix; the first match wins.
        for (int i = 0; i < m_bundles.Count; i++)
        {
            if (m_bundles[i].BundleName.Equals(bundleName))
            {
                return m_bundles[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Gathers every bundle sharing the base name, such as all indexed parts of a split bundle. The
    /// out list is always a new list, empty with a return of 0 when nothing matches.
    /// </summary>
    public int GetAssetBundlesForBaseName(string baseName, out List<AssetBundleData> bundles)
    {
        bundles = new List<AssetBundleData>();

        for (int i = 0; i < m_bundles.Count; i++)
        {
            if (m_bundles[i].BundleBaseName.Equals(baseName))
            {
                bundles.Add(m_bundles[i]);
            }
        }

        return bundles.Count;
    }

    [SerializeField]
    List<AssetBundleData> m_bundles = new List<AssetBundleData>();

    Dictionary<string,AssetBundleData> m_assetLookup = new Dictionary<string, AssetBundleData>();

}
