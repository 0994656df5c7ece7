// Engine stand-in: Text, a plain state holder or declaration the game's scripts use.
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
