/*
 * Engine stand-in: a text or binary file shipped with the game.
 */
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] m_bytes;

        internal TextAsset(byte[] bytes)
        {
            m_bytes = bytes;
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(m_bytes); }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
