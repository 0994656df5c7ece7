/*
 * Engine stand-in: a UI transform. The layout values are kept as set; the anchored position is the
 * local position's x and y.
 */
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100.0f, 100.0f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect
        {
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            RectTransform rectOther = other as RectTransform;
            if (rectOther != null)
            {
                sizeDelta = rectOther.sizeDelta;
                pivot = rectOther.pivot;
                anchorMin = rectOther.anchorMin;
                anchorMax = rectOther.anchorMax;
            }
        }
    }
}
