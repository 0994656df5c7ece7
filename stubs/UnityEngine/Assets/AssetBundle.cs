namespace UnityEngine
{
    public class AssetBundle : Object
    {
    }
}
