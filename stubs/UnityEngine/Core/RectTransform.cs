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

        /// <summary>The lower left corner's offset from the anchors; setting it moves that corner alone.</summary>
        public Vector2 offsetMin
        {
            get { return new Vector2(anchoredPosition.x - sizeDelta.x * pivot.x, anchoredPosition.y - sizeDelta.y * pivot.y); }
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta = new Vector2(sizeDelta.x - offset.x, sizeDelta.y - offset.y);
                anchoredPosition = new Vector2(anchoredPosition.x + offset.x * (1.0f - pivot.x), anchoredPosition.y + offset.y * (1.0f - pivot.y));
            }
        }

        /// <summary>The upper right corner's offset from the anchors; setting it moves that corner alone.</summary>
        public Vector2 offsetMax
        {
            get { return new Vector2(anchoredPosition.x + sizeDelta.x * (1.0f - pivot.x), anchoredPosition.y + sizeDelta.y * (1.0f - pivot.y)); }
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta = new Vector2(sizeDelta.x + offset.x, sizeDelta.y + offset.y);
                anchoredPosition = new Vector2(anchoredPosition.x + offset.x * pivot.x, anchoredPosition.y + offset.y * pivot.y);
            }
        }

        /// <summary>Fills the four corners in world space: lower left, upper left, upper right, lower right.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.x, r.y, 0.0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.x, r.y + r.height, 0.0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.x + r.width, r.y + r.height, 0.0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.x + r.width, r.y, 0.0f));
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
