/*
 * The current language of the game, as the code of its strings file (e.g. "en"). It becomes
 * HLLanguage.State when created, before the string table loads.
 */
using UnityEngine;

namespace Lorsalio.Localisation
{
    public class HLLanguageState : MonoBehaviour
    {
        [SerializeField]
        private string m_language = "en";

        public string Language
        {
            get { return m_language; }
        }

        private void Awake()
        {
            HLLanguage.State = this;
        }
    }
}
