/*
 * Engine stand-in: a UI transform. The layout values are kept as set; the anchored position is the
 * local position's x and y measured from the anchor point in the parent's rect, and stays as it is
 * when the anchors change.
 */
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100.0f, 100.0f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        private Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin
        {
            get { return m_anchorMin; }
            set { Vector2 position = anchoredPosition; m_anchorMin = value; anchoredPosition = position; }
        }

        public Vector2 anchorMax
        {
            get { return m_anchorMax; }
            set { Vector2 position = anchoredPosition; m_anchorMax = value; anchoredPosition = position; }
        }

        public Vector2 anchoredPosition
        {
            get { Vector2 anchor = AnchorPoint(); return new Vector2(localPosition.x - anchor.x, localPosition.y - anchor.y); }
            set { Vector2 anchor = AnchorPoint(); localPosition = new Vector3(anchor.x + value.x, anchor.y + value.y, localPosition.z); }
        }

        /// <summary>The point of the parent's rect that the anchors and the pivot name; the centre by default.</summary>
        private Vector2 AnchorPoint()
        {
            RectTransform parentRect = parent as RectTransform;
            if (parentRect == null)
            {
                return Vector2.zero;
            }
            Rect r = parentRect.rect;
            return new Vector2(r.x + r.width * Mathf.Lerp(m_anchorMin.x, m_anchorMax.x, pivot.x), r.y + r.height * Mathf.Lerp(m_anchorMin.y, m_anchorMax.y, pivot.y));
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
                m_anchorMin = rectOther.anchorMin;
                m_anchorMax = rectOther.anchorMax;
            }
        }
    }
}
