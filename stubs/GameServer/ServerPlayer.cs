/*
 * A player as the game-server stand-in keeps one: ids, session, saved state and its version,
 * best score, friends, inbox and what the player has posted.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;

public class ServerPlayer
{
    public long PlayerId;
    public string DeviceId;
    public string FacebookId = string.Empty;
    public string GamecenterId = string.Empty;
    public string Token;
    public string FriendCode;
    public string Name;
    public string Cohort;
    public int Rank;

    public JsonObject State;
    public int StateVersion;
    public long StateMarker;

    public long BestScore;
    public JsonNode BestSnapshot;

    public HashSet<long> SocialFriends = new HashSet<long>();
    public HashSet<long> CustomFriends = new HashSet<long>();
    public List<JsonObject> Inbox = new List<JsonObject>();
    public HashSet<string> RedeemedCodes = new HashSet<string>();

    public string PushToken;
    public string DateOfBirth;
    public string Currency;
    public List<string> Notifications = new List<string>();
    public List<string> Exceptions = new List<string>();
    public List<string> Invites = new List<string>();
    public List<string> Purchases = new List<string>();
}
