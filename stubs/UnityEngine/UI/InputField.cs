/*
 * Engine stand-in: a text input field, as a plain state holder of the text typed into it (the host
 * types it, as the device's keyboard would).
 */
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        private string m_text = "";

        public string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }
    }
}
