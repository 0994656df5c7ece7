// Engine stand-in: Image, a plain state holder or declaration the game's scripts use.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1.0f;
    }
}
