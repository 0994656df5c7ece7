/*
 * Engine stand-in: a vertical layout. It stacks its active children downwards from the top of its
 * rect, below the top padding, each as tall as its own rect; their x is left as it is.
 */
namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : LayoutGroup
    {
        public override void SetLayoutVertical()
        {
            RectTransform rect = transform as RectTransform;
            float y = (rect != null ? rect.rect.y + rect.rect.height : 0.0f) - padding.top;
            for (int i = 0; i < transform.childCount; i++)
            {
                RectTransform child = transform.GetChild(i) as RectTransform;
                if (child != null && child.gameObject.activeSelf)
                {
                    child.localPosition = new Vector3(child.localPosition.x, y - child.sizeDelta.y * (1.0f - child.pivot.y), child.localPosition.z);
                    y -= child.sizeDelta.y;
                }
            }
        }
    }
}
