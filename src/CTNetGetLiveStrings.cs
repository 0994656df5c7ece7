/*
 * Fetches the server's text overrides (GetLiveStrings.hl).
 */
internal class CTNetGetLiveStrings
{
    public delegate void GetLiveStringsCallback(int status, object value);

    /// <summary>
    /// No request object is passed, so Send issues a GET; on success the value is a
    /// GetLiveStringsResponse.
    /// </summary>
    public static System.Collections.IEnumerator send(GetLiveStringsCallback callback)
    {
        return CTNet.Send("GetLiveStrings", null, map => CTNetTypes.GetLiveStringsResponse.fromObject(map), callback.Invoke);
    }
}
