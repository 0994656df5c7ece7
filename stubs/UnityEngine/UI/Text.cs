// Engine stand-in: Text, a plain state holder; a new text has the graphic rebuilt.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private string m_text = "";

        public virtual string text
        {
            get { return m_text; }
            set
            {
                if (m_text != (value ?? ""))
                {
                    m_text = value ?? "";
                    SetVerticesDirty();
                }
            }
        }
    }
}
