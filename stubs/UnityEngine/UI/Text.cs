namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private string m_text = "";

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }
    }
}
