/*
 * One item of the sprite page's grid: tapping it selects its sprite.
 */
using UnityEngine;

namespace SonicDash.UI.Content
{
    public class SpriteGridItem : MonoBehaviour
    {
        public int Index { get; set; }

        public void Select()
        {
            SpriteSelectPage.Instance.Select(Index);
        }
    }
}
