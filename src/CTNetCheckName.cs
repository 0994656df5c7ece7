/*
 * Asks the server to check and take a new player name (CheckName.hl).
 */
internal class CTNetCheckName
{
    public delegate void CheckNameCallback(int status, object value);

    public static System.Collections.IEnumerator send(CTNetTypes.CheckNameRequest request, CheckNameCallback callback)
    {
        return CTNet.Send("CheckName", request, map => CTNetTypes.CheckNameResponse.fromObject(map), callback.Invoke);
    }
}
