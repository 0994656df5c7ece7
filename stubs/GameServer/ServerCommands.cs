/*
 * The game-server stand-in's state and commands. Each command <Name>.hl is the method of that
 * name (First and Login need no session); it takes the player and the request's JSON (query
 * entries included) and returns the reply. Players, friends, saved states and inboxes live in
 * memory, and in the save file if one is given, so that they outlast a restart; events, live
 * strings, promo codes, ad units and the A/B settings come from ServerData.json. A progress
 * threshold crossed while an event is open sends its reward as an inbox message; an event whose
 * end has passed is settled: its entrants get their ranking reward, and in a ranking event the
 * top ranks are promoted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

public class ServerCommands
{
    public const string ABTestPath = "ABTest.bytes";
    public const string BundlePath = "Bundles/";

    private const int ProtocolVersion = 23;
    private const int FriendLimit = 50;
    private const int StatusFailed = 1;
    private const int StatusNotFound = 2;
    private const int StatusWrongVersion = 3;
    private const int StatusConflict = 4;
    private const int RankingEventType = 1;
    private const int GlobalEventType = 3;
    private const int PromotionMessage = 2;
    private const int ProgressRewardMessage = 3;
    private const int RewardMessage = 4;
    private const int PlayerMessage = 1;

    // The A/B file is encrypted as the client decrypts it (ABFileParser), with the same placeholders.
    private static readonly byte[] s_abKey = Encoding.UTF8.GetBytes("KEY_PLACEHOLDER_");
    private static readonly byte[] s_abIV = Encoding.UTF8.GetBytes("IV_PLACEHOLDER__");

    private static readonly JsonSerializerOptions s_saveOptions = new JsonSerializerOptions { IncludeFields = true };

    private readonly string m_baseUrl;
    private readonly string m_saveFile;
    private readonly JsonObject m_data;
    private readonly string m_eventsHash;
    private readonly Dictionary<string, long> m_handshakes = new Dictionary<string, long>();
    private readonly Random m_random = new Random();

    public readonly List<ServerPlayer> Players = new List<ServerPlayer>();
    public readonly List<ServerEvent> Events = new List<ServerEvent>();

    // saveFile, if given, keeps the players and events across restarts.
    public ServerCommands(string baseUrl, string saveFile)
    {
        m_baseUrl = baseUrl;
        m_saveFile = saveFile;
        using (Stream stream = typeof(ServerCommands).Assembly.GetManifestResourceStream("ServerData.json"))
        {
            m_data = JsonNode.Parse(stream).AsObject();
        }
        m_eventsHash = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(m_data["Events"].ToJsonString())));
        if (saveFile != null && File.Exists(saveFile))
        {
            JsonNode saved = JsonNode.Parse(File.ReadAllText(saveFile));
            Players.AddRange(saved["Players"].Deserialize<List<ServerPlayer>>(s_saveOptions));
            Events.AddRange(saved["Events"].Deserialize<List<ServerEvent>>(s_saveOptions));
            return;
        }
        foreach (JsonObject definition in m_data["Events"].AsArray())
        {
            var serverEvent = new ServerEvent();
            serverEvent.Definition = definition;
            serverEvent.EventId = (int)definition["EventId"];
            serverEvent.StartTime = Now + (long)((double)definition["StartHours"] * 3600);
            serverEvent.EndTime = serverEvent.StartTime + (long)((double)definition["DurationHours"] * 3600);
            Events.Add(serverEvent);
        }
    }

    private static long Now
    {
        get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
    }

    // The reply to a command, or null when the session token is not valid.
    public JsonObject Run(string command, string token, JsonObject data)
    {
        SettleEvents();
        if (command == "First")
        {
            return First(data);
        }
        if (command == "Login")
        {
            return Login(data);
        }
        ServerPlayer player = Players.Find(p => p.Token != null && p.Token == token);
        MethodInfo method = GetType().GetMethod(command, BindingFlags.Instance | BindingFlags.NonPublic, new[] { typeof(ServerPlayer), typeof(JsonObject) });
        if (player == null)
        {
            return null;
        }
        if (method == null)
        {
            return Status(StatusFailed);
        }
        var reply = (JsonObject)method.Invoke(this, new object[] { player, data });
        reply["AuthenticationToken"] = player.Token;
        return reply;
    }

    public void Save()
    {
        if (m_saveFile != null)
        {
            var saved = new JsonObject { ["Players"] = JsonSerializer.SerializeToNode(Players, s_saveOptions), ["Events"] = JsonSerializer.SerializeToNode(Events, s_saveOptions) };
            File.WriteAllText(m_saveFile, saved.ToJsonString());
        }
    }

    public byte[] ABTestFile(string cohort)
    {
        JsonNode settings = m_data["ABTests"][cohort ?? string.Empty] ?? new JsonArray();
        byte[] text = Encoding.UTF8.GetBytes(string.Join("\n", settings.AsArray().Select(line => (string)line)));
        using (Aes aes = Aes.Create())
        {
            aes.Key = s_abKey;
            aes.IV = s_abIV;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.Zeros;
            return aes.CreateEncryptor().TransformFinalBlock(text, 0, text.Length);
        }
    }

    private static JsonObject Status(int status)
    {
        return new JsonObject { ["status"] = status };
    }

    private static string Text(JsonObject data, string name)
    {
        return (string)data[name] ?? string.Empty;
    }

    private ServerPlayer FindPlayer(long playerId)
    {
        return Players.Find(p => p.PlayerId == playerId);
    }

    private JsonObject First(JsonObject data)
    {
        long handshake = m_random.NextInt64(1000000000L, 1000000000000L);
        m_handshakes[Text(data, "deviceId")] = handshake;
        return new JsonObject { ["status"] = 0, ["Hshake"] = handshake };
    }

    // The answer keeps the last digit as a digit-sum check, and differs from handshake / 13 by the
    // client's salt (under 4096) alone.
    private static bool HandshakeValid(long handshake, long answer)
    {
        long sum = 0;
        for (long rest = answer / 10; rest != 0; rest /= 10)
        {
            sum += rest % 10;
        }
        return sum % 10 == answer % 10 && Math.Abs(answer / 10 - handshake / 13 / 10) <= 410;
    }

    private JsonObject Login(JsonObject data)
    {
        if ((int)data["Version"] != ProtocolVersion)
        {
            return Status(StatusWrongVersion);
        }
        string deviceId = Text(data, "DeviceId");
        long handshake;
        if (!m_handshakes.Remove(deviceId, out handshake) || !HandshakeValid(handshake, (long)data["Hshake"]))
        {
            return Status(StatusFailed);
        }
        string facebookId = Text(data, "FacebookId");
        string gamecenterId = Text(data, "GamecenterId");
        ServerPlayer player = (facebookId.Length > 0 ? Players.Find(p => p.FacebookId == facebookId) : null)
            ?? (gamecenterId.Length > 0 ? Players.Find(p => p.GamecenterId == gamecenterId) : null)
            ?? Players.Find(p => p.DeviceId == deviceId);
        if (player == null)
        {
            player = new ServerPlayer();
            player.PlayerId = 1001 + Players.Count;
            player.DeviceId = deviceId;
            player.FriendCode = player.PlayerId.ToString("X6");
            player.Cohort = Players.Count % 2 == 0 ? "A" : "B";
            Players.Add(player);
        }
        if (player.FacebookId.Length == 0)
        {
            player.FacebookId = facebookId;
        }
        if (player.GamecenterId.Length == 0)
        {
            player.GamecenterId = gamecenterId;
        }
        player.Token = Guid.NewGuid().ToString("N");
        int accounts = Players.Count(p => p.DeviceId == deviceId || (facebookId.Length > 0 && p.FacebookId == facebookId) || (gamecenterId.Length > 0 && p.GamecenterId == gamecenterId));

        JsonObject reply = KeepAlive(player, data);
        reply["AuthenticationToken"] = player.Token;
        reply["PlayerId"] = player.PlayerId;
        reply["UseClientCompression"] = false;
        reply["UrlAB"] = m_baseUrl + ABTestPath + "?cohort=" + player.Cohort;
        reply["UrlBundle"] = m_baseUrl + BundlePath;
        reply["AccountOptionsCount"] = accounts;
        reply["FriendCode"] = player.FriendCode;
        reply["PlayerName"] = player.Name ?? "-";
        reply["PlayerStateVersion"] = player.StateVersion;
        reply["PlayerStateMarker"] = player.StateMarker;
        reply["CohortData"] = player.Cohort;
        reply["Mopub"] = m_data["AdUnits"].DeepClone();
        reply["LiveStringsHash"] = (string)m_data["LiveStrings"]["Hash"];
        return reply;
    }

    private JsonObject KeepAlive(ServerPlayer player, JsonObject data)
    {
        return new JsonObject { ["status"] = 0, ["ServerTime"] = Now, ["EventsHash"] = m_eventsHash, ["PlayerRank"] = player.Rank };
    }

    private JsonObject GetPlayerState(ServerPlayer player, JsonObject data)
    {
        return new JsonObject { ["status"] = 0, ["CurrentPlayerState"] = player.State?.DeepClone(), ["StateVersion"] = player.StateVersion };
    }

    // Applies the transactions made on the server's version: the last one's state is kept, best
    // scores, event scores, claims and purchases are recorded. Ranking events keep the best
    // score, the others add the scores up.
    private JsonObject PostPlayerState(ServerPlayer player, JsonObject data)
    {
        if ((int)data["BaseStateVersion"] != player.StateVersion)
        {
            JsonObject conflict = GetPlayerState(player, data);
            conflict["status"] = StatusConflict;
            return conflict;
        }
        var events = new JsonArray();
        JsonArray transactions = data["TransactionList"].AsArray();
        foreach (JsonObject transaction in transactions)
        {
            if (transaction["State"] is JsonObject state)
            {
                player.State = (JsonObject)state.DeepClone();
            }
            if (transaction["HiScoreData"] is JsonObject hiScore && (long)hiScore["Score"] > player.BestScore)
            {
                player.BestScore = (long)hiScore["Score"];
                player.BestSnapshot = hiScore["Snapshot"]?.DeepClone();
            }
            if (transaction["EventScoreData"] is JsonObject eventScore)
            {
                ServerEvent serverEvent = Events.Find(e => e.EventId == (int)eventScore["EventId"]);
                long score = (long)eventScore["Score"];
                if (serverEvent != null && !serverEvent.Settled && serverEvent.Scores.ContainsKey(player.PlayerId))
                {
                    long old = serverEvent.Scores[player.PlayerId];
                    serverEvent.Scores[player.PlayerId] = (int)serverEvent.Definition["Type"] == RankingEventType ? Math.Max(old, score) : old + score;
                    SendProgressRewards(serverEvent, player, old, serverEvent.Scores[player.PlayerId]);
                    events.Add(serverEvent.EventId);
                }
            }
            if (transaction["MessageClaim"] is JsonObject claim)
            {
                JsonObject message = player.Inbox.Find(m => (long)m["MessageID"] == (long)claim["MessageId"]);
                if (message != null)
                {
                    message["Claimed"] = true;
                }
            }
            if (transaction["IapData"] is JsonObject purchase)
            {
                player.Purchases.Add((string)purchase["ProductId"]);
            }
        }
        player.StateVersion += transactions.Count;
        player.StateMarker = (long)data["RequestMarker"];
        bool newMessage = player.Inbox.Count > (long)data["LastFetchedMessageId"];
        return new JsonObject { ["status"] = 0, ["StateVersion"] = player.StateVersion, ["NewMessage"] = newMessage, ["Events"] = events };
    }

    // A progress threshold crossed while the event is open rewards the player (in a global event,
    // where the total of all entrants counts, every entrant).
    private void SendProgressRewards(ServerEvent serverEvent, ServerPlayer player, long before, long after)
    {
        bool global = (int)serverEvent.Definition["Type"] == GlobalEventType;
        long total = serverEvent.Scores.Values.Sum();
        before = global ? total - (after - before) : before;
        after = global ? total : after;
        foreach (JsonNode reward in serverEvent.Definition["ProgressRewards"].AsArray().Where(r => before < (int)r["Threshold"] && (int)r["Threshold"] <= after))
        {
            foreach (long playerId in global ? serverEvent.Scores.Keys.ToList() : new List<long> { player.PlayerId })
            {
                AddMessage(FindPlayer(playerId), ProgressRewardMessage, serverEvent.EventId, reward["RewardList"][0], null);
            }
        }
    }

    private JsonArray ActiveFriends(ServerPlayer player)
    {
        var friends = new JsonArray();
        foreach (long friendId in player.SocialFriends.Union(player.CustomFriends))
        {
            ServerPlayer friend = FindPlayer(friendId);
            friends.Add(new JsonObject { ["PlayerId"] = friend.PlayerId, ["FacebookId"] = friend.FacebookId, ["GamecenterId"] = friend.GamecenterId });
        }
        return friends;
    }

    private JsonObject UpdateFriends(ServerPlayer player, JsonObject data)
    {
        player.SocialFriends.Clear();
        foreach (JsonObject entry in data["SocialFriends"].AsArray())
        {
            string friendId = Text(entry, "FriendId");
            ServerPlayer friend = Players.Find(p => friendId.Length > 0 && ((int)entry["Type"] == 0 ? p.FacebookId : p.GamecenterId) == friendId);
            if (friend != null && friend != player)
            {
                player.SocialFriends.Add(friend.PlayerId);
            }
        }
        return new JsonObject { ["status"] = 0, ["ActiveFriends"] = ActiveFriends(player) };
    }

    // Action 1 adds the player with the friend code (result 1 added, 2 not found, 3 limit
    // reached, 4 already a friend), action 2 removes a friend.
    private JsonObject PostCustomFriend(ServerPlayer player, JsonObject data)
    {
        int result = 1;
        if ((int)data["Action"] == 1)
        {
            string code = Text(data, "FriendCode");
            ServerPlayer friend = Players.Find(p => string.Equals(p.FriendCode, code, StringComparison.OrdinalIgnoreCase));
            if (friend == null || friend == player)
            {
                result = 2;
            }
            else if (player.CustomFriends.Contains(friend.PlayerId) || player.SocialFriends.Contains(friend.PlayerId))
            {
                result = 4;
            }
            else if (player.CustomFriends.Count >= FriendLimit)
            {
                result = 3;
            }
            else
            {
                player.CustomFriends.Add(friend.PlayerId);
                friend.CustomFriends.Add(player.PlayerId);
            }
        }
        else
        {
            ServerPlayer friend = FindPlayer((long)data["FriendId"]);
            if (friend != null)
            {
                player.CustomFriends.Remove(friend.PlayerId);
                friend.CustomFriends.Remove(player.PlayerId);
            }
        }
        return new JsonObject { ["status"] = 0, ["Result"] = result, ["ActiveFriends"] = ActiveFriends(player) };
    }

    private JsonObject CheckName(ServerPlayer player, JsonObject data)
    {
        string name = Text(data, "Name").Trim();
        bool valid = name.Length > 0 && name.Length <= 16 && name.All(c => char.IsLetterOrDigit(c) || c == ' ')
            && !Players.Exists(p => p != player && string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
        if (valid)
        {
            player.Name = name;
        }
        return new JsonObject { ["status"] = 0, ["Result"] = valid ? 0 : 1 };
    }

    private JsonObject LeaderboardEntry(ServerPlayer player, long score)
    {
        return new JsonObject { ["PlayerId"] = player.PlayerId, ["Name"] = player.Name, ["Score"] = score, ["PlayerRating"] = player.Rank, ["Snapshot"] = player.BestSnapshot?.DeepClone() };
    }

    private JsonObject GetFriendLeaderboard(ServerPlayer player, JsonObject data)
    {
        var entries = new JsonArray();
        foreach (long playerId in new[] { player.PlayerId }.Union(player.SocialFriends).Union(player.CustomFriends))
        {
            ServerPlayer entry = FindPlayer(playerId);
            entries.Add(LeaderboardEntry(entry, entry.BestScore));
        }
        return new JsonObject { ["status"] = 0, ["Entries"] = entries };
    }

    private JsonObject GetLiveStrings(ServerPlayer player, JsonObject data)
    {
        JsonObject strings = m_data["LiveStrings"]["Strings"].AsObject();
        return new JsonObject
        {
            ["status"] = 0,
            ["Hash"] = (string)m_data["LiveStrings"]["Hash"],
            ["Ids"] = new JsonArray(strings.Select(s => (JsonNode)s.Key).ToArray()),
            ["Texts"] = new JsonArray(strings.Select(s => s.Value.DeepClone()).ToArray()),
        };
    }

    private int EventState(ServerEvent serverEvent)
    {
        return Now < serverEvent.StartTime ? 0 : (Now < serverEvent.EndTime ? 1 : 2);
    }

    private JsonObject GetEvents(ServerPlayer player, JsonObject data)
    {
        var definitions = new JsonArray();
        foreach (ServerEvent serverEvent in Events)
        {
            var definition = (JsonObject)serverEvent.Definition.DeepClone();
            definition["StartTimeUTC"] = serverEvent.StartTime;
            definition["EndTimeUTC"] = serverEvent.EndTime;
            definition["State"] = EventState(serverEvent);
            definitions.Add(definition);
        }
        return new JsonObject { ["status"] = 0, ["Events"] = definitions, ["EventsHash"] = m_eventsHash };
    }

    private List<KeyValuePair<long, long>> Ranking(ServerEvent serverEvent)
    {
        return serverEvent.Scores.OrderByDescending(s => s.Value).ToList();
    }

    // The player's view of an event: own score, global total and its rate per second since the
    // start, the least score of each segment (its share of players from the top), the leaderboard.
    private JsonObject EventData(ServerEvent serverEvent, ServerPlayer player)
    {
        List<KeyValuePair<long, long>> ranking = Ranking(serverEvent);
        long total = ranking.Sum(s => s.Value);
        var segments = new JsonArray();
        foreach (JsonNode percent in (serverEvent.Definition["Segments"] ?? new JsonArray()).AsArray())
        {
            int index = Math.Max(0, (int)Math.Ceiling(ranking.Count * (double)percent / 100.0) - 1);
            segments.Add(new JsonObject { ["Percent"] = (double)percent, ["Score"] = ranking.Count > 0 ? ranking[Math.Min(index, ranking.Count - 1)].Value : 0 });
        }
        var entries = new JsonArray();
        foreach (KeyValuePair<long, long> score in ranking)
        {
            entries.Add(LeaderboardEntry(FindPlayer(score.Key), score.Value));
        }
        long progress;
        serverEvent.Scores.TryGetValue(player.PlayerId, out progress);
        return new JsonObject
        {
            ["EventId"] = serverEvent.EventId,
            ["EventProgress"] = progress,
            ["EventState"] = EventState(serverEvent),
            ["EventGlobalProgress"] = total,
            ["EventGlobalProgressVelocity"] = (double)total / Math.Max(1, Math.Min(Now, serverEvent.EndTime) - serverEvent.StartTime),
            ["Segments"] = segments,
            ["Entries"] = entries,
            ["RankUpThreshold"] = (int)serverEvent.Definition["RankUpThreshold"],
        };
    }

    private JsonObject EventEnter(ServerPlayer player, JsonObject data)
    {
        ServerEvent serverEvent = Events.Find(e => e.EventId == (int)data["EventId"]);
        if (serverEvent == null || EventState(serverEvent) != 1)
        {
            return new JsonObject { ["status"] = 0, ["EnterStatus"] = 1 };
        }
        serverEvent.Scores.TryAdd(player.PlayerId, 0);
        return new JsonObject { ["status"] = 0, ["EnterStatus"] = 0, ["EventData"] = EventData(serverEvent, player) };
    }

    private JsonObject EventData(ServerPlayer player, JsonObject data)
    {
        var datas = new JsonArray();
        foreach (JsonNode eventId in data["Events"].AsArray())
        {
            ServerEvent serverEvent = Events.Find(e => e.EventId == (int)eventId);
            if (serverEvent != null)
            {
                datas.Add(EventData(serverEvent, player));
            }
        }
        return new JsonObject { ["status"] = 0, ["EventDatas"] = datas };
    }

    // A gift is one entry of a reward list: its product and quantity go with the message.
    private void AddMessage(ServerPlayer player, int type, int eventId, JsonNode gift, string text)
    {
        player.Inbox.Add(new JsonObject { ["MessageID"] = (long)(player.Inbox.Count + 1), ["MessageType"] = type, ["EventId"] = eventId, ["GiftProductId"] = gift == null ? null : (string)gift["ProductId"], ["GiftQuantity"] = gift == null ? 0 : (int)gift["Quantity"], ["Text"] = text, ["Claimed"] = false });
    }

    private void SettleEvents()
    {
        foreach (ServerEvent serverEvent in Events.Where(e => !e.Settled && Now >= e.EndTime))
        {
            serverEvent.Settled = true;
            List<KeyValuePair<long, long>> ranking = Ranking(serverEvent);
            for (int rank = 1; rank <= ranking.Count; rank++)
            {
                ServerPlayer player = FindPlayer(ranking[rank - 1].Key);
                JsonNode reward = serverEvent.Definition["Rewards"].AsArray().Where(r => (int)r["Threshold"] >= rank).OrderBy(r => (int)r["Threshold"]).FirstOrDefault();
                if (reward != null)
                {
                    AddMessage(player, RewardMessage, serverEvent.EventId, reward["RewardList"][0], null);
                }
                if ((int)serverEvent.Definition["Type"] == RankingEventType && rank <= (int)serverEvent.Definition["RankUpThreshold"])
                {
                    player.Rank++;
                    AddMessage(player, PromotionMessage, serverEvent.EventId, null, null);
                }
            }
        }
    }

    private JsonObject GetMessages(ServerPlayer player, JsonObject data)
    {
        return new JsonObject { ["status"] = 0, ["Messages"] = new JsonArray(player.Inbox.Where(m => !(bool)m["Claimed"]).Select(m => m.DeepClone()).ToArray()) };
    }

    private JsonObject PostPNSToken(ServerPlayer player, JsonObject data)
    {
        player.PushToken = Text(data, "DeviceToken");
        return Status(0);
    }

    private JsonObject PostNotification(ServerPlayer player, JsonObject data)
    {
        foreach (JsonObject message in data["Messages"].AsArray())
        {
            foreach (JsonNode recipientId in message["RecipientIds"].AsArray())
            {
                FindPlayer((long)recipientId)?.Notifications.Add(Text(message, "Message"));
            }
        }
        return Status(0);
    }

    private JsonObject RedeemPromoCode(ServerPlayer player, JsonObject data)
    {
        string code = Text(data, "code");
        JsonNode promo = m_data["PromoCodes"][code];
        if (promo == null || !player.RedeemedCodes.Add(code))
        {
            return Status(StatusNotFound);
        }
        return new JsonObject { ["status"] = 0, ["ProductId"] = (string)promo["ProductId"], ["Quantity"] = (int)promo["Quantity"] };
    }

    private JsonObject PostDOBCurrency(ServerPlayer player, JsonObject data)
    {
        player.DateOfBirth = Text(data, "DateOfBirth");
        player.Currency = Text(data, "Currency");
        return Status(0);
    }

    private JsonObject PostException(ServerPlayer player, JsonObject data)
    {
        player.Exceptions.Add(Text(data, "ExceptionLog"));
        return Status(0);
    }

    private JsonObject PostInvite(ServerPlayer player, JsonObject data)
    {
        player.Invites.Add((int)data["Type"] + ":" + Text(data, "FriendId"));
        return Status(0);
    }

    private JsonObject PostMessage(ServerPlayer player, JsonObject data)
    {
        ServerPlayer recipient = FindPlayer((long)data["RecipientId"]);
        if (recipient == null)
        {
            return Status(StatusNotFound);
        }
        AddMessage(recipient, PlayerMessage, 0, null, Text(data, "Message"));
        return Status(0);
    }
}
