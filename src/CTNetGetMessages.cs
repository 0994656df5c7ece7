/*
 * Fetches the player's inbox messages (GetMessages.hl).
 */
internal class CTNetGetMessages
{
    public delegate void GetMessagesCallback(int status, object value);

    /// <summary>
    /// No request object is passed, so Send issues a GET; on success the value is a
    /// GetMessagesResponse.
    /// </summary>
    public static System.Collections.IEnumerator send(GetMessagesCallback callback)
    {
        return CTNet.Send("GetMessages", null, map => CTNetTypes.GetMessagesResponse.fromObject(map), callback.Invoke);
    }
}
