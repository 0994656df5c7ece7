// Engine stand-in: Image, a plain state holder; a new picture or fill has the graphic rebuilt.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private Sprite m_sprite;
        private float m_fillAmount = 1.0f;

        public Sprite sprite
        {
            get { return m_sprite; }
            set
            {
                if (m_sprite != value)
                {
                    m_sprite = value;
                    SetVerticesDirty();
                }
            }
        }

        public float fillAmount
        {
            get { return m_fillAmount; }
            set
            {
                if (m_fillAmount != value)
                {
                    m_fillAmount = value;
                    SetVerticesDirty();
                }
            }
        }
    }
}
