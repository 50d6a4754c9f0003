// Stand-in for Unity's UnityEngine.AssetBundleManifest (engine not available here).
namespace UnityEngine
{
    public sealed class AssetBundleManifest : Object
    {
        private readonly string[] m_Bundles;

        internal AssetBundleManifest(string[] bundles)
        {
            m_Bundles = bundles;
            name = "AssetBundleManifest";
        }

        /// Every bundle of the folder, paths relative to it with '/' separators, sorted.
        public string[] GetAllAssetBundles() { return (string[])m_Bundles.Clone(); }
    }
}
