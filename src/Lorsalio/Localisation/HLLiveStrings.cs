/*
 * Text overrides sent by the game server ("live strings"), identified by a hash so the client only
 * fetches them when they change. They are kept in the save data between sessions and override the
 * strings file through HLLanguageStrings.SetLiveStrings.
 */
using System.Collections.Generic;

namespace Lorsalio.Localisation
{
    public class HLLiveStrings
    {
        private readonly Dictionary<string, string> m_strings = new Dictionary<string, string>();

        public string Hash
        {
            get;
            private set;
        }

        public void LoadFromServerData(CTNetTypes.GetLiveStringsResponse response)
        {
            m_strings.Clear();
            Hash = response.Hash;
            for (int i = 0; response.Ids != null && response.Texts != null && i < response.Ids.Length && i < response.Texts.Length; i++)
            {
                m_strings[response.Ids[i]] = response.Texts[i];
            }
        }

        // The save data is the hash on the first line, then the strings.
        public void LoadFromSaveData(string saveData)
        {
            m_strings.Clear();
            int firstLineEnd = saveData.IndexOf('\n');
            Hash = (firstLineEnd < 0) ? saveData : saveData.Substring(0, firstLineEnd);
            if (firstLineEnd >= 0)
            {
                HLLanguageUtilities.ParseStrings(saveData.Substring(firstLineEnd + 1), m_strings);
            }
        }

        public string SaveToSaveData()
        {
            return Hash + "\n" + HLLanguageUtilities.WriteStrings(m_strings);
        }

        public bool IsValid()
        {
            return !string.IsNullOrEmpty(Hash) && m_strings.Count > 0;
        }

        public bool TryGetString(string id, out string text)
        {
            return m_strings.TryGetValue(id, out text);
        }
    }
}
