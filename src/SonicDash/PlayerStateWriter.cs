using System;
using CTNetTypes;
using SonicDash.FTUE;

namespace SonicDash
{
    /// <summary>
    /// Manages the Player state in a transaction.
    /// Usage: Create a PlayerStateWriter before making any changes to the Player state and Dispose when all the amendments
    /// have been made.
    /// Any data that should be sent to the server with the transaction is attached to the PlayerStateWriter object before disposing.
    /// </summary>
    public class PlayerStateWriter : System.IDisposable
    {
        private string m_transactionDescription;
        private IAPTransactionInfo m_iapData;
        private HiScoreReport m_hiScoreData;
        private EventScoreReport m_eventScoreData;
        private MessageClaim m_messageClaim;

        private int m_intialFreeRedStarRingCount = 0;
        private int m_initialPurchasedRedStarRingCount = 0;
        private int m_initialGoldRingCount = 0;

        private bool m_isMigrationWriter = false;

        /// <summary>
        /// True while a PlayerState transaction is in progress.
        /// </summary> 
        public static bool TransationActive { get; set; }

        public PlayerStateWriter(string transactionDescription)
        {
            TransationActive = true;

            m_transactionDescription = transactionDescription;
            PlayerState = new PlayerState.EditablePlayerState(SonicDash.PlayerState.Instance);

            m_intialFreeRedStarRingCount = PlayerState.RedStarRingsFree;
            m_initialPurchasedRedStarRingCount = PlayerState.RedStarRingsPurchased;
            m_initialGoldRingCount = PlayerState.GoldRings;
        }

        public PlayerState.EditablePlayerState PlayerState { get; private set; }
        public string TransactionDescription { get { return m_transactionDescription; } }

        public IAPTransactionInfo IapData { get { return m_iapData; } }
        public HiScoreReport HiScoreData { get { return m_hiScoreData; } }
        public EventScoreReport EventScoreData { get { return m_eventScoreData; } }
        public MessageClaim MessageClaim { get { return m_messageClaim; } }    

        public int InitialFreeRedStarRingCount { get { return m_intialFreeRedStarRingCount; } }
        public int InitialPurchasedRedStarRingCount { get { return m_initialPurchasedRedStarRingCount; } }
        public int InitialGoldRingCount { get { return m_initialGoldRingCount; }}

        public bool IsMigrationWriter { get { return m_isMigrationWriter; } }

        /// <summary>
        /// Ends the PlayerState transaction.
        /// </summary> 
        public void Dispose()
        {
            FTUEManager.Instance.PostTelemetryEvents(this);
            PlayerStateManager.Instance.PostTransaction(this);
            
            TransationActive = false;
        }        

        /// <summary>
        /// Attaches IAP info to the transaction.
        /// </summary> 
        public void AttachIAPData(IAPTransactionInfo transactionInfo)
        {
            m_iapData = transactionInfo;
        }

        /// <summary>
        /// Attaches Event score data to the transaction.
        /// </summary> 
        public void AttachEventScoreData(EventScoreReport eventScoreData)
        {
            m_eventScoreData = eventScoreData;
        }

        /// <summary>
        /// Attaches high score data to the transaction.
        /// </summary> 
        public void AttachHiScoreData(HiScoreReport hiScoreData)
        {
            m_hiScoreData = hiScoreData;
        }

        /// <summary>
        /// Attaches a message claim to the transaction.
        /// </summary> 
        public void AttachMessageClaim(MessageClaim claim)
        {
            m_messageClaim = claim;
        }

        /// <summary>
        /// Marks this writer as a migration writer.
        /// </summary> 
        public void MarkAsMigrationWriter()
        {
            m_isMigrationWriter = true;
        }
    }
}
