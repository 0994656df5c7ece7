/*
 * Reading and writing the strings format shared by the strings files and the cached live strings:
 * one "IDENTIFIER=text" a line, "\n" in the text standing for a line break, lines starting with '#'
 * ignored. It becomes HLLanguage.Utilities when created.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Lorsalio.Localisation
{
    public class HLLanguageUtilities : MonoBehaviour
    {
        public static void ParseStrings(string text, Dictionary<string, string> strings)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            foreach (string rawLine in text.Split('\n'))
            {
                string line = rawLine.TrimEnd('\r');
                int separator = line.IndexOf('=');
                if (line.Length == 0 || line[0] == '#' || separator <= 0)
                {
                    continue;
                }
                strings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Replace("\\n", "\n");
            }
        }

        public static string WriteStrings(Dictionary<string, string> strings)
        {
            StringBuilder builder = new StringBuilder();
            foreach (KeyValuePair<string, string> entry in strings)
            {
                builder.Append(entry.Key).Append('=').Append(entry.Value.Replace("\n", "\\n")).Append('\n');
            }
            return builder.ToString();
        }

        private void Awake()
        {
            HLLanguage.Utilities = this;
        }
    }
}
