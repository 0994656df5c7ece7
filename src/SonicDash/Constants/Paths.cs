/*
 * Holds the project's asset folder and bundle locations as string constants, next to a
 * three-member RunType enum. Several paths are built by concatenating other constants at compile
 * time, so editing GameFolder, AssetBundleResourcePath or EmbeddedAssetBundlePath moves every path
 * derived from it.
 */
using UnityEngine;

namespace SonicDash.Constants {
    public enum RunType
    {
        FreeRun,
        Mission,
        Event
    }

    // Paths used within the project.
    public static class Paths
    {
        //Main.
        public const string GameFolder = "Assets/Dash Assets";

        //AssetBundle.
        public const string AssetBundleManifests = GameFolder + "/Asset Bundles/Bundle Manifests";
        public const string ExportedBundles = GameFolder + "/Asset Bundles/Exported Bundles";
        /// <summary>
        /// Each platform suffix starts with a slash so it can be appended straight onto
        /// ExportedBundles.
        /// </summary>
        public const string ExportedBundlesIOS = "/iOS";        
        public const string ExportedBundlesAndroid = "/Android";
        public const string ExportedBundlesWindows = "/Windows";
        public const string ExportedBundlesOSX = "/OSX";
        public const string EmbeddedAssetBundlePath = "Assets/StreamingAssets/AssetBundles";
        /// <summary>
        /// Relative to a Resources folder and without an extension, the form Unity's Resources
        /// loading takes; it names the same file as AssetBundleFullResourceListPath.
        /// </summary>
        public const string AssetBundleResourceListResourcePath = "AssetBundles/resourcelist";                 // DO NOT CHANGE THIS VALUE!
        public const string AssetBundleResourcePath = "Assets/Resources/AssetBundles";
        /// <summary>
        /// Resolves to Assets/Resources/AssetBundles/resourcelist.asset.
        /// </summary>
        public const string AssetBundleFullResourceListPath = AssetBundleResourcePath + "/resourcelist.asset";
        public const string CatalogAssetBundleName = "/catalog.unity3d";
        /// <summary>
        /// The name already starts with a slash, giving
        /// Assets/StreamingAssets/AssetBundles/catalog.unity3d.
        /// </summary>
        public const string CatalogAssetBundleFullPath = EmbeddedAssetBundlePath + CatalogAssetBundleName;
        public const string AssetBundleServerAddress = "http://bundle-server.example/android/";
    }
}
