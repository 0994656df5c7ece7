/*
 * Fetches the event definitions (GetEvents.hl).
 */
internal class CTNetGetEvents
{
    public delegate void GetEventsCallback(int status, object value);

    /// <summary>
    /// No request object is passed, so Send issues a GET; on success the value is an
    /// EventsFetchResponse.
    /// </summary>
    public static System.Collections.IEnumerator send(GetEventsCallback callback)
    {
        return CTNet.Send("GetEvents", null, map => CTNetTypes.EventsFetchResponse.fromObject(map), callback.Invoke);
    }
}
