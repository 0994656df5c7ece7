/*
 * Fetches the player's data of some events (EventData.hl).
 */
internal class CTNetEventData
{
    public delegate void EventDataCallback(int status, object value);

    public static System.Collections.IEnumerator send(CTNetTypes.EventDataRequest request, EventDataCallback callback)
    {
        return CTNet.Send("EventData", request, map => CTNetTypes.EventDataResponse.fromObject(map), callback.Invoke);
    }
}
