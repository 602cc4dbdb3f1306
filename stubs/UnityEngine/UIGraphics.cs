// Stand-in for UnityEngine.UI's graphics (engine not available here): Graphic, Text, Image, Mask, Shadow, Outline.
// Nothing is drawn: they hold what the game sets. CrossFadeAlpha tweens the CanvasRenderer's alpha over frames
// with a coroutine on the Graphic; the Graphic's color is left as set.
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        private Color _color = new Color(1f, 1f, 1f, 1f);
        private Coroutine _tween;
        public bool raycastTarget = true;

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public Canvas canvas
        {
            get { return GetComponentInParent<Canvas>(); }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                CanvasRenderer cr = GetComponent<CanvasRenderer>();
                if (cr == null)
                {
                    cr = gameObject.AddComponent<CanvasRenderer>();
                }
                return cr;
            }
        }

        internal override void OnCloned(Object source)
        {
            base.OnCloned(source);
            _tween = null;
        }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            if (_tween != null)
            {
                StopCoroutine(_tween);
                _tween = null;
            }
            CanvasRenderer cr = canvasRenderer;
            float from = cr.GetAlpha();
            if (from == alpha)
            {
                return;
            }
            if (duration <= 0f || !gameObject.activeInHierarchy)
            {
                cr.SetAlpha(alpha);
                return;
            }
            _tween = StartCoroutine(FadeAlpha(cr, from, alpha, duration, ignoreTimeScale));
        }

        private IEnumerator FadeAlpha(CanvasRenderer cr, float from, float to, float duration, bool ignoreTimeScale)
        {
            float elapsed = 0f;
            while (elapsed < duration)
            {
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                cr.SetAlpha(Mathf.Lerp(from, to, Mathf.Clamp01(elapsed / duration)));
                yield return null;
            }
            cr.SetAlpha(to);
            _tween = null;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable = true;
    }

    public class Text : MaskableGraphic
    {
        private string _text = "";
        public Font font;
        public int fontSize = 14;
        public TextAnchor alignment = TextAnchor.UpperLeft;

        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }
    }

    public class Image : MaskableGraphic
    {
        private float _fillAmount = 1f;
        public Sprite sprite;

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour
    {
        public bool showMaskGraphic = true;

        public Graphic graphic
        {
            get { return GetComponent<Graphic>(); }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public Graphic graphic
        {
            get { return GetComponent<Graphic>(); }
        }
    }

    public class Shadow : BaseMeshEffect
    {
        private Vector2 _effectDistance = new Vector2(1f, -1f);
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
        public bool useGraphicAlpha = true;

        public Vector2 effectDistance
        {
            get { return _effectDistance; }
            set
            {
                _effectDistance = new Vector2(Mathf.Clamp(value.x, -600f, 600f), Mathf.Clamp(value.y, -600f, 600f));
            }
        }
    }

    /// <summary>
    /// Outline adds nothing to Shadow in this stub, unlike Unity, where Outline changes the mesh
    /// step to draw the copy at four offsets around the graphic.
    /// </summary>
    public class Outline : Shadow
    {
    }
}
