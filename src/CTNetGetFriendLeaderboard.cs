/*
 * Fetches the friends leaderboard (GetFriendLeaderboard.hl).
 */
internal class CTNetGetFriendLeaderboard
{
    public delegate void GetFriendLeaderboardCallback(int status, object value);

    /// <summary>
    /// No request object is passed, so Send issues a GET; on success the callback's value is a
    /// GetFriendLeaderboardResponse.
    /// </summary>
    public static System.Collections.IEnumerator send(GetFriendLeaderboardCallback callback)
    {
        return CTNet.Send("GetFriendLeaderboard", null, map => CTNetTypes.GetFriendLeaderboardResponse.fromObject(map), callback.Invoke);
    }
}
