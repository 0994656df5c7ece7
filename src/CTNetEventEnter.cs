/*
 * Enters the player into an event (EventEnter.hl).
 */
internal class CTNetEventEnter
{
    public delegate void EventEnterCallback(int status, object value);

    /// <summary>
    /// Posts the request body; the callback gets the status with an EventEnterResponse, or null
    /// alongside a failure code.
    /// </summary>
    public static System.Collections.IEnumerator send(CTNetTypes.EventEnterRequest request, EventEnterCallback callback)
    {
        return CTNet.Send("EventEnter", request, map => CTNetTypes.EventEnterResponse.fromObject(map), callback.Invoke);
    }
}
