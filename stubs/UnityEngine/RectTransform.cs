// Stand-in for Unity's UnityEngine.RectTransform: a UI transform whose anchoredPosition is kept equal to localPosition.xy.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        // Not Unity's: the stored values (no layout is computed).
        internal Vector2 m_SizeDelta = new Vector2(100f, 100f);
        internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        // Not Unity's: made by AddComponent<RectTransform>() only.
        internal RectTransform()
        {
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
            set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        // Width and height come from sizeDelta (the stand-in keeps no layout of the parent).
        public Rect rect
        {
            get
            {
                float w = m_SizeDelta.x;
                float h = m_SizeDelta.y;
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                m_SizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, m_Pivot);
            }
        }
    }
}
