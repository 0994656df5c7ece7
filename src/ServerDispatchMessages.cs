/*
 * The player's inbox of server messages (event promotions and rewards, gifts). The whole inbox is
 * fetched at login ("OnInboxMessagesFetched"); new messages are fetched after a keep-alive or when
 * a state post reports them ("OnInboxMessagesHasNewMessage", raised while LastFetchedMessageId
 * still counts the messages held before). Message ids count up from 1 for each player.
 */
using System.Collections.Generic;

public class ServerDispatchMessages : MonoSingleton<ServerDispatchMessages>
{
    public class MessageEntry : CTNetTypes.NetObject
    {
        public long MessageID;
        public int MessageType;
        public int EventId;
        public string GiftProductId;
        public int GiftQuantity;

        public override bool serialize(HLNetObjectMap map)
        {
            return map.serialize("MessageID", MessageID, true)
                && map.serialize("MessageType", MessageType, true)
                && map.serialize("EventId", EventId, true)
                && map.serialize("GiftProductId", GiftProductId, true)
                && map.serialize("GiftQuantity", GiftQuantity, true);
        }

        public override bool deserialize(HLNetObjectMap map)
        {
            return map.deserialize("MessageID", out MessageID, true)
                && map.deserialize("MessageType", out MessageType, true)
                && map.deserialize("EventId", out EventId, true)
                && map.deserialize("GiftProductId", out GiftProductId, true)
                && map.deserialize("GiftQuantity", out GiftQuantity, true);
        }
    }

    public static List<MessageEntry> Messages { get; private set; }
    public static long LastFetchedMessageId { get; private set; }

    public void OnLogin(CTNetTypes.LoginResponse loginResponse)
    {
        StartCoroutine(CTNetGetMessages.send(FetchAllCallback));
    }

    public void OnKeepAlive(CTNetTypes.KeepAliveResponse keepAliveResponse)
    {
        RefreshMessageInbox();
    }

    public static void RefreshMessageInbox()
    {
        if (Instance != null)
        {
            Instance.StartCoroutine(CTNetGetMessages.send(Instance.FetchNewCallback));
        }
    }

    private void FetchAllCallback(int status, object value)
    {
        if (status == CTNet.Error_Success)
        {
            Messages = new List<MessageEntry>();
            LastFetchedMessageId = 0;
            LastFetchedMessageId = AddNewMessages(((CTNetTypes.GetMessagesResponse)value).Messages);
            HLEventDispatch.GenerateEvent("OnInboxMessagesFetched");
        }
    }

    private void FetchNewCallback(int status, object value)
    {
        if (status == CTNet.Error_Success && Messages != null)
        {
            long newestId = AddNewMessages(((CTNetTypes.GetMessagesResponse)value).Messages);
            if (newestId != LastFetchedMessageId)
            {
                HLEventDispatch.GenerateEvent("OnInboxMessagesHasNewMessage");
                LastFetchedMessageId = newestId;
            }
        }
    }

    // Adds the messages after the last one fetched and returns the id of the newest.
    private long AddNewMessages(MessageEntry[] messages)
    {
        long newestId = LastFetchedMessageId;
        if (messages != null)
        {
            foreach (MessageEntry message in messages)
            {
                if (message.MessageID > newestId)
                {
                    Messages.Add(message);
                    newestId = message.MessageID;
                }
            }
        }
        return newestId;
    }
}
