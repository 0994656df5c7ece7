/*
 * The game's string table. When created it loads the strings file of the current language
 * (Resources/Localisation/<language>, lines of "IDENTIFIER=text") and becomes HLLanguage.Strings.
 * GetString answers by identifier or by identifier name; server live strings, when set, override
 * the file's entries. After loading, and whenever the live strings change, it sends UpdateStrings to
 * the scene's objects so components that cache localised names refresh them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Lorsalio.Localisation
{
    public class HLLanguageStrings : MonoBehaviour
    {
        private const string c_stringsFolder = "Localisation/";
        private const string c_defaultLanguage = "en";

        private readonly Dictionary<string, string> m_strings = new Dictionary<string, string>();
        private HLLiveStrings m_liveStrings;

        public string GetString(LanguageStringIdentifier id)
        {
            return GetString(id.ToString());
        }

        // An identifier with no text anywhere comes back as its own name.
        public string GetString(string id)
        {
            string text;
            if (m_liveStrings != null && m_liveStrings.TryGetString(id, out text))
            {
                return text;
            }
            if (m_strings.TryGetValue(id, out text))
            {
                return text;
            }
            return id;
        }

        public void SetLiveStrings(HLLiveStrings liveStrings)
        {
            m_liveStrings = liveStrings;
            SendUpdateStrings();
        }

        private void Awake()
        {
            HLLanguage.Strings = this;
            string language = (HLLanguage.State != null) ? HLLanguage.State.Language : c_defaultLanguage;
            TextAsset file = Resources.Load<TextAsset>(c_stringsFolder + language);
            if (file == null)
            {
                file = Resources.Load<TextAsset>(c_stringsFolder + c_defaultLanguage);
            }
            if (file != null)
            {
                HLLanguageUtilities.ParseStrings(file.text, m_strings);
            }
            Debug.Log("HLLanguageStrings: " + m_strings.Count + " strings loaded for " + language);
        }

        private void Start()
        {
            SendUpdateStrings();
        }

        private void SendUpdateStrings()
        {
            HashSet<GameObject> sent = new HashSet<GameObject>();
            foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>())
            {
                if (sent.Add(behaviour.gameObject))
                {
                    behaviour.gameObject.SendMessage("UpdateStrings", this, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
}
