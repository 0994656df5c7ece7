/*
 * Sends the keep-alive command (KeepAlive.hl): refreshes the session token and brings the server time, the events hash and the player's event rank.
 */
internal class CTNetKeepAlive
{
    public delegate void KeepAliveCallback(int status, object value);

    public static System.Collections.IEnumerator send(CTNetTypes.KeepAliveRequest request, KeepAliveCallback callback)
    {
        return CTNet.Send("KeepAlive", request, map => CTNetTypes.KeepAliveResponse.fromObject(map), callback.Invoke);
    }
}
