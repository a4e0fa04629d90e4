// Stand-in for UnityEngine.UI.ScrollRect: the content moves inside the viewport with normalizedPosition.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Position (0,0) shows the content's bottom-left, (0,1) its top-left. The content is placed by
    /// its localPosition inside the viewport, so moving it moves its children's world corners.
    /// </summary>
    public class ScrollRect : UIBehaviour
    {
        /// <summary>
        /// Moves the content's localPosition so the viewport shows the requested normalized
        /// position; there is no dragging, inertia or elasticity, and the content's scale is
        /// ignored.
        /// </summary>
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }

        public RectTransform viewport
        {
            get { return m_Viewport != null ? m_Viewport : transform as RectTransform; }
            set { m_Viewport = value; }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                SetAxis(0, value.x);
                SetAxis(1, value.y);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetAxis(0); }
            set { SetAxis(0, value); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetAxis(1); }
            set { SetAxis(1, value); }
        }

        // The content's edge (min) in the viewport's space, and how far it can travel.
        private void Bounds(int axis, out float contentMin, out float viewMin, out float range)
        {
            Rect c = m_Content.rect;
            Rect v = viewport.rect;
            float pos = axis == 0 ? m_Content.localPosition.x : m_Content.localPosition.y;
            contentMin = pos + (axis == 0 ? c.xMin : c.yMin);
            viewMin = axis == 0 ? v.xMin : v.yMin;
            range = (axis == 0 ? c.width - v.width : c.height - v.height);
        }

        private float GetAxis(int axis)
        {
            if (m_Content == null)
            {
                return 0;
            }
            Bounds(axis, out float contentMin, out float viewMin, out float range);
            if (range <= 0)
            {
                return contentMin > viewMin ? 1 : 0;
            }
            return (viewMin - contentMin) / range;
        }

        private void SetAxis(int axis, float value)
        {
            if (m_Content == null || Mathf.Approximately(GetAxis(axis), value))
            {
                return;
            }
            Bounds(axis, out float contentMin, out float viewMin, out float range);
            if (range <= 0)
            {
                return;
            }
            float delta = viewMin - value * range - contentMin;
            Vector3 p = m_Content.localPosition;
            if (axis == 0)
            {
                p.x += delta;
            }
            else
            {
                p.y += delta;
            }
            m_Content.localPosition = p;
            // Unity raises onValueChanged from LateUpdate after the move; this stub raises it at
            // once, inside the setter.
            onValueChanged.Invoke(normalizedPosition);
        }
    }
}
