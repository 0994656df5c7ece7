using System;
using SonicDash;
using UnityEngine;

namespace SonicDash
{
    /// <summary>
    /// Non critical player state writer. Marks a player state write transaction as active while it exists.
    /// </summary>
    public class NonCriticalPlayerStateWriter : IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NonCriticalPlayerStateWriter"/> class.
        /// </summary>
        public NonCriticalPlayerStateWriter()
        {
            PlayerStateWriter.TransationActive = true;

            PlayerState = new PlayerState.EditablePlayerState(SonicDash.PlayerState.Instance);
            m_intialFreeRedStarRingCount = PlayerState.RedStarRingsFree;
            m_initialPurchasedRedStarRingCount = PlayerState.RedStarRingsPurchased;
            m_initialGoldRingCount = PlayerState.GoldRings;
        }

        /// <summary>
        /// Gets the player state.
        /// </summary>
        /// <value>The player state.</value>
        public PlayerState.EditablePlayerState PlayerState { get; private set; }

        /// <summary>
        /// Ends the write transaction.
        /// </summary>
        public void Dispose()
        {
            PlayerStateWriter.TransationActive = false;
        }

        private int m_intialFreeRedStarRingCount;
        private int m_initialPurchasedRedStarRingCount;
        private int m_initialGoldRingCount;
    }
}
