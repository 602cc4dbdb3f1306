// Stand-in for UnityEngine.UI's controls (engine not available here): Selectable, Button, Toggle, Scrollbar, ScrollRect.
// No visual states; interactable honours the CanvasGroups above; pointer events come from EventSystem / Host.Click.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler,
        ISelectHandler, IDeselectHandler
    {
        private static readonly List<Selectable> s_List = new List<Selectable>();

        [SerializeField]
        private bool _interactable = true;
        public Graphic targetGraphic;

        public static List<Selectable> allSelectables
        {
            get { return s_List; }
        }

        public bool interactable
        {
            get { return _interactable; }
            set
            {
                if (_interactable == value)
                {
                    return;
                }
                _interactable = value;
                EventSystem es = EventSystem.current;
                if (!value && es != null && es.currentSelectedGameObject == gameObject)
                {
                    es.SetSelectedGameObject(null);
                }
            }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }

        public virtual bool IsInteractable()
        {
            return _interactable && CanvasGroup.Allows(gameObject, true);
        }

        public virtual void Select()
        {
            EventSystem es = EventSystem.current;
            if (es == null || es.alreadySelecting)
            {
                return;
            }
            es.SetSelectedGameObject(gameObject);
        }

        protected virtual void OnEnable()
        {
            if (!s_List.Contains(this))
            {
                s_List.Add(this);
            }
        }

        protected virtual void OnDisable()
        {
            s_List.Remove(this);
        }

        internal static void ResetAll()
        {
            s_List.Clear();
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            EventSystem es = EventSystem.current;
            // This selects on any interactable left press. Unity's Selectable also requires
            // navigation.mode to be other than None before it selects, and this stub has no
            // navigation setting.
            if (IsInteractable() && es != null)
            {
                es.SetSelectedGameObject(gameObject, eventData);
            }
        }

        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return _onClick; }
            set { _onClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
            {
                return;
            }
            _onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();

        [SerializeField]
        private bool _isOn;

        public bool isOn
        {
            get { return _isOn; }
            set { Set(value, true); }
        }

        private void Set(bool value, bool sendCallback)
        {
            if (_isOn == value)
            {
                return;
            }
            _isOn = value;
            // This stub always fades over 0.1 s. In Unity the change is instant when
            // toggleTransition is None, and before this step an active ToggleGroup can keep this
            // toggle on or turn the others off.
            PlayEffect(false);
            if (sendCallback)
            {
                onValueChanged.Invoke(_isOn);
            }
        }

        private void PlayEffect(bool instant)
        {
            if (graphic != null)
            {
                graphic.CrossFadeAlpha(_isOn ? 1f : 0f, instant ? 0f : 0.1f, true);
            }
        }

        protected virtual void Start()
        {
            PlayEffect(true);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
            {
                return;
            }
            isOn = !isOn;
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        private float _value;
        [SerializeField]
        private float _size = 0.2f;
        [SerializeField]
        private ScrollEvent _onValueChanged = new ScrollEvent();

        public ScrollEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value; }
        }

        public float value
        {
            get { return _value; }
            set
            {
                // The stub clamps the value to 0..1. Unity's Scrollbar stores the value unclamped
                // and leaves clamping to its callers.
                float v = Mathf.Clamp01(value);
                if (v == _value)
                {
                    return;
                }
                _value = v;
                _onValueChanged.Invoke(v);
            }
        }

        public float size
        {
            get { return _size; }
            set { _size = Mathf.Clamp01(value); }
        }
    }

    // Holds its normalized position (x: 0 left .. 1 right, y: 0 bottom .. 1 top) and mirrors it on its scrollbars.
    // A drag moves it by the pointer delta over the content's hidden extent (content rect minus viewport rect).
    // onValueChanged is raised in LateUpdate of a frame in which the position changed.
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;

        [SerializeField]
        private Scrollbar _horizontalScrollbar;
        [SerializeField]
        private Scrollbar _verticalScrollbar;
        [SerializeField]
        private ScrollRectEvent _onValueChanged = new ScrollRectEvent();

        private Vector2 _position = new Vector2(0f, 1f);
        private bool _changed;
        private bool _dragging;
        private bool _live;
        private Vector2 _dragStartPointer;
        private Vector2 _dragStartPosition;
        private Scrollbar _hookedH;
        private Scrollbar _hookedV;
        private UnityAction<float> _onH;
        private UnityAction<float> _onV;

        public ScrollRectEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value; }
        }

        public Scrollbar horizontalScrollbar
        {
            get { return _horizontalScrollbar; }
            set
            {
                _horizontalScrollbar = value;
                Hook();
            }
        }

        public Scrollbar verticalScrollbar
        {
            get { return _verticalScrollbar; }
            set
            {
                _verticalScrollbar = value;
                Hook();
            }
        }

        public Vector2 normalizedPosition
        {
            get { return _position; }
            set
            {
                SetNormalized(0, value.x);
                SetNormalized(1, value.y);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return _position.x; }
            set { SetNormalized(0, value); }
        }

        public float verticalNormalizedPosition
        {
            get { return _position.y; }
            set { SetNormalized(1, value); }
        }

        /// <summary>
        /// This always reads zero and ignores sets. Unity's ScrollRect keeps a real velocity, and
        /// with its default inertia the content keeps moving after a drag ends.
        /// </summary>
        public Vector2 velocity
        {
            get { return new Vector2(0f, 0f); }
            set { }
        }

        private RectTransform ViewRect
        {
            get { return viewport != null ? viewport : transform as RectTransform; }
        }

        private float Hidden(int axis)
        {
            RectTransform view = ViewRect;
            if (content == null || view == null)
            {
                return 0f;
            }
            Rect c = content.rect;
            Rect v = view.rect;
            return axis == 0 ? c.width - v.width : c.height - v.height;
        }

        private void SetNormalized(int axis, float value)
        {
            // Positions set from code are clamped to 0..1 here. Unity's ScrollRect moves the
            // content by an unclamped value, so it can be set past either end.
            float v = Mathf.Clamp01(value);
            float old = axis == 0 ? _position.x : _position.y;
            if (v == old)
            {
                return;
            }
            _position = axis == 0 ? new Vector2(v, _position.y) : new Vector2(_position.x, v);
            float hidden = Hidden(axis);
            if (content != null && hidden > 0f)
            {
                Vector2 ap = content.anchoredPosition;
                float shift = -(v - old) * hidden;
                content.anchoredPosition = axis == 0 ? new Vector2(ap.x + shift, ap.y) : new Vector2(ap.x, ap.y + shift);
            }
            _changed = true;
            Scrollbar bar = axis == 0 ? _horizontalScrollbar : _verticalScrollbar;
            if (bar != null)
            {
                // Only the bar's value is mirrored. Unity's ScrollRect also sets each scrollbar's
                // size to the visible share of the content.
                bar.value = v;
            }
        }

        private void Hook()
        {
            Unhook();
            if (!_live)
            {
                return;
            }
            if (_horizontalScrollbar != null)
            {
                _hookedH = _horizontalScrollbar;
                _onH = v => SetNormalized(0, v);
                _hookedH.onValueChanged.AddRuntime(_onH);
            }
            if (_verticalScrollbar != null)
            {
                _hookedV = _verticalScrollbar;
                _onV = v => SetNormalized(1, v);
                _hookedV.onValueChanged.AddRuntime(_onV);
            }
        }

        private void Unhook()
        {
            if (_hookedH != null)
            {
                _hookedH.onValueChanged.RemoveListener(_onH);
            }
            if (_hookedV != null)
            {
                _hookedV.onValueChanged.RemoveListener(_onV);
            }
            _hookedH = null;
            _hookedV = null;
        }

        protected virtual void OnEnable()
        {
            // The bars' values as built are taken as the starting position.
            if (_horizontalScrollbar != null)
            {
                _position = new Vector2(_horizontalScrollbar.value, _position.y);
            }
            if (_verticalScrollbar != null)
            {
                _position = new Vector2(_position.x, _verticalScrollbar.value);
            }
            _live = true;
            Hook();
        }

        protected virtual void OnDisable()
        {
            _live = false;
            Unhook();
            _dragging = false;
        }

        internal override void OnCloned(Object source)
        {
            base.OnCloned(source);
            _changed = false;
            _dragging = false;
            _live = false;
            _hookedH = null;
            _hookedV = null;
        }

        protected virtual void LateUpdate()
        {
            if (_changed)
            {
                _changed = false;
                _onValueChanged.Invoke(_position);
            }
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive())
            {
                _dragging = true;
                _dragStartPointer = eventData.position;
                _dragStartPosition = _position;
            }
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!_dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive())
            {
                return;
            }
            // As in Unity, the content follows the pointer from where the drag began, so a position
            // set meanwhile from code (e.g. a snapping scrollbar) is overridden by the next drag.
            Vector2 moved = eventData.position - _dragStartPointer;
            float hx = Hidden(0);
            float hy = Hidden(1);
            if (horizontal && hx > 0f)
            {
                // The clamp in SetNormalized stops a drag at either end. Unity's default Elastic
                // movement lets the content go past the edge and spring back.
                SetNormalized(0, _dragStartPosition.x - moved.x / hx);
            }
            if (vertical && hy > 0f)
            {
                SetNormalized(1, _dragStartPosition.y - moved.y / hy);
            }
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            // This ends the drag for any button. Unity's OnEndDrag returns without change unless
            // the button is Left.
            _dragging = false;
        }
    }
}
