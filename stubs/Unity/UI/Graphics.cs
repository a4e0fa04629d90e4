// Stand-in for UnityEngine.UI's graphics (Graphic, MaskableGraphic, Image, Text), CanvasScaler,
// and UnityEngine's Canvas and CanvasGroup: plain holders of what the game sets and reads.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Holds color, sprite, text and scale settings as plain values; nothing is drawn or marked for
    /// rebuild when they change.
    /// </summary>
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private Font m_Font;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

    }

    /// <summary>Scales a canvas to the screen; matchWidthOrHeight weighs width (0) against height (1).</summary>
    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(1920, 1080);

        [Range(0, 1)]
        [SerializeField] private float m_MatchWidthOrHeight;

        public float matchWidthOrHeight
        {
            get { return m_MatchWidthOrHeight; }
            set { m_MatchWidthOrHeight = Mathf.Clamp01(value); }
        }

        /// <summary>The canvas scale for the current screen, blended in log space as Unity does.</summary>
        public float scaleFactor
        {
            // Unity stores scaleFactor for constant pixel size mode; here it is always computed,
            // as in scale-with-screen-size mode.
            get
            {
                double w = System.Math.Log2(Screen.width / referenceResolution.x);
                double h = System.Math.Log2(Screen.height / referenceResolution.y);
                return (float)System.Math.Pow(2, w + (h - w) * m_MatchWidthOrHeight);
            }
        }
    }
}

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        public bool interactable = true;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }
    }
}
