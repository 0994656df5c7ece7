/*
 * Engine stand-in: a text or binary file shipped with the game.
 */
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] m_bytes;

        public TextAsset(string text)
        {
            m_bytes = Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(byte[] bytes)
        {
            m_bytes = bytes;
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(m_bytes); }
        }

        public byte[] bytes
        {
            get { return (byte[])m_bytes.Clone(); }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
