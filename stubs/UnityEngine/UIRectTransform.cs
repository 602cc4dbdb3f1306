// Stand-in for UnityEngine's UI-side core types (engine not available here): RectTransform, Canvas, CanvasGroup, CanvasRenderer, Font.
namespace UnityEngine
{
    // The pivot's place is the Transform's localPosition, so moving the transform moves the rect and back.
    // A root rect (no RectTransform parent) measures its anchors against the screen when it holds a Canvas,
    // else against an empty parent.
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);
        private Vector2 _sizeDelta = new Vector2(100f, 100f);

        private Vector2 ParentSize
        {
            get
            {
                RectTransform p = parent as RectTransform;
                if (p != null)
                {
                    Rect r = p.rect;
                    return new Vector2(r.width, r.height);
                }
                // Unity sizes a root Screen Space Overlay canvas's rect to the screen whatever its
                // anchors and sizeDelta. Here the screen only counts through the anchors, so the
                // default centred anchors give a 100 x 100 rect, and renderMode is not looked at.
                if (GetComponent<Canvas>() != null)
                {
                    return new Vector2(Screen.width, Screen.height);
                }
                return new Vector2(0f, 0f);
            }
        }

        // Where the pivot sits, in the parent's local space, when anchoredPosition is zero.
        private Vector2 AnchorReference
        {
            get
            {
                RectTransform p = parent as RectTransform;
                if (p == null)
                {
                    return new Vector2(0f, 0f);
                }
                Rect r = p.rect;
                float ax = _anchorMin.x + (_anchorMax.x - _anchorMin.x) * _pivot.x;
                float ay = _anchorMin.y + (_anchorMax.y - _anchorMin.y) * _pivot.y;
                return new Vector2(r.x + r.width * ax, r.y + r.height * ay);
            }
        }

        public Vector2 anchoredPosition
        {
            get
            {
                Vector3 lp = localPosition;
                Vector2 a = AnchorReference;
                return new Vector2(lp.x - a.x, lp.y - a.y);
            }
            set
            {
                Vector3 lp = localPosition;
                Vector2 a = AnchorReference;
                localPosition = new Vector3(a.x + value.x, a.y + value.y, lp.z);
            }
        }

        public Vector3 anchoredPosition3D
        {
            get
            {
                Vector2 ap = anchoredPosition;
                return new Vector3(ap.x, ap.y, localPosition.z);
            }
            set
            {
                anchoredPosition = new Vector2(value.x, value.y);
                Vector3 lp = localPosition;
                localPosition = new Vector3(lp.x, lp.y, value.z);
            }
        }

        public Vector2 sizeDelta
        {
            get { return _sizeDelta; }
            set { _sizeDelta = value; }
        }

        public Vector2 anchorMin
        {
            get { return _anchorMin; }
            set
            {
                Vector2 ap = anchoredPosition;
                _anchorMin = value;
                anchoredPosition = ap;
            }
        }

        public Vector2 anchorMax
        {
            get { return _anchorMax; }
            set
            {
                Vector2 ap = anchoredPosition;
                _anchorMax = value;
                anchoredPosition = ap;
            }
        }

        public Vector2 pivot
        {
            get { return _pivot; }
            set
            {
                Vector2 ap = anchoredPosition;
                _pivot = value;
                anchoredPosition = ap;
            }
        }

        public Vector2 offsetMin
        {
            get
            {
                Vector2 ap = anchoredPosition;
                return new Vector2(ap.x - _sizeDelta.x * _pivot.x, ap.y - _sizeDelta.y * _pivot.y);
            }
            set
            {
                Vector2 old = offsetMin;
                float dx = value.x - old.x;
                float dy = value.y - old.y;
                Vector2 ap = anchoredPosition;
                _sizeDelta = new Vector2(_sizeDelta.x - dx, _sizeDelta.y - dy);
                anchoredPosition = new Vector2(ap.x + dx * (1f - _pivot.x), ap.y + dy * (1f - _pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get
            {
                Vector2 ap = anchoredPosition;
                return new Vector2(ap.x + _sizeDelta.x * (1f - _pivot.x), ap.y + _sizeDelta.y * (1f - _pivot.y));
            }
            set
            {
                Vector2 old = offsetMax;
                float dx = value.x - old.x;
                float dy = value.y - old.y;
                Vector2 ap = anchoredPosition;
                _sizeDelta = new Vector2(_sizeDelta.x + dx, _sizeDelta.y + dy);
                anchoredPosition = new Vector2(ap.x + dx * _pivot.x, ap.y + dy * _pivot.y);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 ps = ParentSize;
                float w = ps.x * (_anchorMax.x - _anchorMin.x) + _sizeDelta.x;
                float h = ps.y * (_anchorMax.y - _anchorMin.y) + _sizeDelta.y;
                return new Rect(-_pivot.x * w, -_pivot.y * h, w, h);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 ps = ParentSize;
            if (axis == Axis.Horizontal)
            {
                _sizeDelta = new Vector2(size - ps.x * (_anchorMax.x - _anchorMin.x), _sizeDelta.y);
            }
            else
            {
                _sizeDelta = new Vector2(_sizeDelta.x, size - ps.y * (_anchorMax.y - _anchorMin.y));
            }
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public int sortingOrder;

        public bool isRootCanvas
        {
            get
            {
                Transform p = transform.parent;
                return p == null || p.GetComponentInParent<Canvas>() == null;
            }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        private float _alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;

        public float alpha
        {
            get { return _alpha; }
            set { _alpha = Mathf.Clamp01(value); }
        }

        // Walks the enabled groups from the object up, stopping after one that ignores its parents.
        internal static bool Allows(GameObject go, bool forInteraction)
        {
            Transform t = go.transform;
            while (t != null)
            {
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled)
                    {
                        continue;
                    }
                    if (forInteraction ? !g.interactable : !g.blocksRaycasts)
                    {
                        return false;
                    }
                    if (g.ignoreParentGroups)
                    {
                        return true;
                    }
                }
                t = t.parent;
            }
            return true;
        }
    }

    // Holds the alpha that Graphic.CrossFadeAlpha tweens (the Graphic's own color stays as set).
    public sealed class CanvasRenderer : Component
    {
        private Color _color = new Color(1f, 1f, 1f, 1f);

        public float GetAlpha() { return _color.a; }
        public void SetAlpha(float alpha) { _color = new Color(_color.r, _color.g, _color.b, alpha); }
        public Color GetColor() { return _color; }
        public void SetColor(Color color) { _color = color; }
    }

    public sealed class Font : Object
    {
        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }
    }
}
