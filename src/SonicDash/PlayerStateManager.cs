/*
 * Keeps the player state: loads it from the save file under Application.persistentDataPath (or
 * creates a new profile), migrates old profiles, saves every change, and queues each critical
 * transaction, with the whole state after it, for the server (ServerDispatch posts the queue and
 * reports back). It also takes in states downloaded from the server and holds a conflicting one
 * until it is resolved.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using CTNetTypes;
using UnityEngine;

namespace SonicDash
{
    public class PlayerStateManager : MonoSingleton<PlayerStateManager>
    {
        private const string SaveFileName = "PlayerState.json";

        private List<PlayerStateDataTransaction> m_transactions = new List<PlayerStateDataTransaction>();
        private PlayerStateDictionary m_lastState;
        private int m_initialStateVersion;
        private bool m_dirty;

        private PlayerStateDictionary m_conflictState;
        private int m_conflictVersion;

        public bool HasTransactionsPending { get { return m_transactions.Count > 0; } }
        public PlayerStateDataTransaction[] PlayerStateDataTransactions { get { return m_transactions.ToArray(); } }
        public bool IsInConflict { get { return m_conflictState != null; } }

        // A start has no player until LoadPlayerState has read or made one.
        protected override void Awake()
        {
            base.Awake();
            PlayerState.Instance = null;
        }

        private static string SavePath { get { return Path.Combine(Application.persistentDataPath, SaveFileName); } }

        public int GetInitialStateVersion()
        {
            return m_initialStateVersion;
        }

        public PlayerStateDataTransaction[] GetPlayerStateDataTransactions(int max)
        {
            return m_transactions.GetRange(0, Mathf.Min(max, m_transactions.Count)).ToArray();
        }

        public void SetDirty()
        {
            m_dirty = true;
        }

        /// <summary>
        /// Loads the saved player, or creates a new one, then raises PlayerStatePreLoadCompleteCheck
        /// and PlayerStateLoadComplete.
        /// </summary>
        public void LoadPlayerState()
        {
            SaveFile file = null;
            if (File.Exists(SavePath))
            {
                file = JsonSerializer.Deserialize<SaveFile>(File.ReadAllText(SavePath));
            }

            if (file != null && file.State != null)
            {
                PlayerState.Instance = file.State.ToPlayerState();
                m_transactions.Clear();
                foreach (string json in file.Transactions)
                {
                    PlayerStateDataTransaction transaction = new PlayerStateDataTransaction();
                    transaction.deserialize(HLNetJSONSerializer.Decode<HLNetObjectMap>(json));
                    m_transactions.Add(transaction);
                }
                m_initialStateVersion = file.Version;
                Debug.Log("PlayerStateManager: loaded saved player, " + m_transactions.Count + " transactions pending");
                Migrate();
            }
            else
            {
                CreatePlayerState();
            }
            Save();
            RaiseLoadComplete();
        }

        public void PostTransaction(PlayerStateWriter writer)
        {
            // A transaction that changes nothing and carries nothing is not sent.
            PlayerStateDictionary state = PlayerStateDictionary.FromPlayerState(PlayerState.Instance);
            if (state.Matches(m_lastState) && writer.IapData == null && writer.HiScoreData == null && writer.EventScoreData == null && writer.MessageClaim == null)
            {
                return;
            }
            m_lastState = state;
            PlayerStateDataTransaction transaction = new PlayerStateDataTransaction();
            transaction.Description = writer.TransactionDescription;
            transaction.State = state.ToPlayerStateDataDictionary();
            transaction.IapData = writer.IapData;
            transaction.HiScoreData = writer.HiScoreData;
            transaction.EventScoreData = writer.EventScoreData;
            transaction.MessageClaim = writer.MessageClaim;
            m_transactions.Add(transaction);
            Save();
        }

        /// <summary>
        /// The server has applied the first count transactions and is now at the given version.
        /// </summary>
        public void OnSeverTransactionUploadComplete(int count, long version)
        {
            m_transactions.RemoveRange(0, Mathf.Min(count, m_transactions.Count));
            m_initialStateVersion = (int)version;
            Save();
        }

        /// <summary>
        /// Takes the server's state as ours (nothing of ours was pending).
        /// </summary>
        public void OnDownloadedNewState(PlayerStateDictionary state, int version)
        {
            m_conflictState = null;
            m_transactions.Clear();
            m_initialStateVersion = version;
            PlayerState.Instance = state.ToPlayerState();
            Migrate();
            Save();
            RaiseLoadComplete();
        }

        public void OnConflict(PlayerStateDictionary state, int version)
        {
            m_conflictState = state;
            m_conflictVersion = version;
        }

        /// <summary>
        /// Resolves a conflict without asking when the server's state matches ours.
        /// </summary>
        public bool AutoResolveConflict()
        {
            if (m_conflictState == null)
            {
                return true;
            }
            if (!PlayerStateDictionary.FromPlayerState(PlayerState.Instance).Matches(m_conflictState))
            {
                return false;
            }
            m_transactions.Clear();
            m_initialStateVersion = m_conflictVersion;
            m_conflictState = null;
            Save();
            return true;
        }

        /// <summary>
        /// Keeps our state: the queue is replaced by one transaction based on the server's version.
        /// </summary>
        public void ResolveConflictAcceptLocalVersion()
        {
            if (m_conflictState == null)
            {
                return;
            }
            m_initialStateVersion = m_conflictVersion;
            m_conflictState = null;
            QueueWholeState("Conflict resolved with local state");
        }

        /// <summary>
        /// Takes the server's state held by the conflict in place of ours.
        /// </summary>
        public void ResolveConflictAcceptServerVersion()
        {
            if (m_conflictState == null)
            {
                return;
            }
            Debug.Log("PlayerStateManager: conflict resolved with the server's state");
            OnDownloadedNewState(m_conflictState, m_conflictVersion);
        }

        /// <summary>
        /// Starts a new profile (a new account without a saved state on the server).
        /// </summary>
        public void ResetPlayerState()
        {
            m_conflictState = null;
            m_initialStateVersion = 0;
            CreatePlayerState();
            QueueWholeState("New profile");
            RaiseLoadComplete();
        }

        public void DebugClearEntirePlayerState()
        {
            if (File.Exists(SavePath))
            {
                File.Delete(SavePath);
            }
            ResetPlayerState();
        }

        private void CreatePlayerState()
        {
            m_transactions.Clear();
            PlayerState.Instance = new PlayerState();
            Debug.Log("PlayerStateManager: creating a new player");
            using (PlayerStateWriter writer = new PlayerStateWriter("PlayerStateCreated"))
            {
                HLEventDispatch.GenerateEvent("PlayerStateCreated", writer);
            }
            // A new player is where this install starts, not a change for the server: on a reinstall
            // the account's saved state is fetched in its place, and a new account gets the state
            // with its first change.
            m_transactions.Clear();
        }

        private void QueueWholeState(string description)
        {
            m_transactions.Clear();
            m_lastState = null;
            using (PlayerStateWriter writer = new PlayerStateWriter(description))
            {
            }
        }

        // Brings an older profile up to the current version, one version at a time.
        private void Migrate()
        {
            for (int version = PlayerState.Instance.ProfileAPIVersion + 1; version <= PlayerState.CurrentProfileAPIVersion; ++version)
            {
                PlayerState migrationState = PlayerStateDictionary.FromPlayerState(PlayerState.Instance).ToPlayerState();
                using (PlayerStateWriter writer = new PlayerStateWriter("Migrate profile to version " + version))
                {
                    writer.MarkAsMigrationWriter();
                    HLEventDispatch.GenerateEvent("PlayerStateMigrated", writer, migrationState, version);
                    writer.PlayerState.SetProfileAPIVersion(version);
                }
            }
        }

        private void RaiseLoadComplete()
        {
            m_lastState = PlayerStateDictionary.FromPlayerState(PlayerState.Instance);
            HLEventDispatch.GenerateEvent("PlayerStatePreLoadCompleteCheck", PlayerState.Instance);
            HLEventDispatch.GenerateEvent("PlayerStateLoadComplete", PlayerState.Instance);
        }

        private void Save()
        {
            SaveFile file = new SaveFile();
            file.Version = m_initialStateVersion;
            file.State = PlayerStateDictionary.FromPlayerState(PlayerState.Instance);
            file.Transactions = m_transactions.ConvertAll(transaction => HLNetJSONSerializer.Encode(transaction.toObject()));
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(SavePath, JsonSerializer.Serialize(file));
            m_dirty = false;
        }

        // Changes made through a non-critical writer are saved once no writer is open.
        private void LateUpdate()
        {
            if (m_dirty && !PlayerStateWriter.TransationActive && PlayerState.Instance != null)
            {
                Save();
            }
        }

        // The property store is saved beside the player when the game is left.
        private void OnApplicationPause(bool paused)
        {
            if (paused && PlayerState.Instance != null)
            {
                Save();
                HLPropertyStore.Save();
            }
        }

        private void OnApplicationQuit()
        {
            if (PlayerState.Instance != null)
            {
                Save();
                HLPropertyStore.Save();
            }
        }

        private class SaveFile
        {
            public int Version { get; set; }
            public PlayerStateDictionary State { get; set; }
            public List<string> Transactions { get; set; }
        }
    }
}
