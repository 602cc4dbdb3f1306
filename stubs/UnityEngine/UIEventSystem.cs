// Stand-in for UnityEngine.EventSystems (engine not available here): EventSystem, event data, handler interfaces.
// There is no raycaster: the host names the object under the pointer (Host.Drag / Host.SetPointerTarget in UIHost.cs),
// and the current EventSystem's Update turns mouse button 0 (touches are mirrored on it) into pointer and drag events on it.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return enabled && gameObject.activeInHierarchy;
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class BaseEventData
    {
        private readonly EventSystem _eventSystem;
        private bool _used;

        public BaseEventData(EventSystem eventSystem)
        {
            _eventSystem = eventSystem;
        }

        public bool used
        {
            get { return _used; }
        }

        public void Use()
        {
            _used = true;
        }

        public GameObject selectedObject
        {
            get { return _eventSystem != null ? _eventSystem.currentSelectedGameObject : null; }
            set
            {
                if (_eventSystem != null)
                {
                    _eventSystem.SetSelectedGameObject(value, this);
                }
            }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public int pointerId = -1;
        public Vector2 position;
        public Vector2 delta;
        public Vector2 pressPosition;
        public InputButton button = InputButton.Left;
        public GameObject pointerEnter;
        public GameObject pointerPress;
        public GameObject pointerDrag;
        public bool dragging;
        public bool eligibleForClick;
        public int clickCount;
        public float clickTime;
        public bool useDragThreshold = true;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        internal static bool s_PointerOverFlag;
        internal static GameObject s_PointerTarget;

        public int pixelDragThreshold = 10;
        private GameObject _selected;
        private bool _selecting;
        private PointerEventData _pointer;
        private Vector2 _lastPosition;

        public static EventSystem current
        {
            get { return s_Systems.Count > 0 ? s_Systems[0] : null; }
            set
            {
                int i = s_Systems.IndexOf(value);
                if (i >= 0)
                {
                    s_Systems.RemoveAt(i);
                    s_Systems.Insert(0, value);
                }
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return _selected; }
        }

        public bool alreadySelecting
        {
            get { return _selecting; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (_selecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            if (selected == _selected)
            {
                return;
            }
            _selecting = true;
            try
            {
                GameObject old = _selected;
                if (old != null)
                {
                    UIExecute.Execute<IDeselectHandler>(old, h => h.OnDeselect(pointer));
                }
                _selected = selected;
                if (selected != null)
                {
                    UIExecute.Execute<ISelectHandler>(selected, h => h.OnSelect(pointer));
                }
            }
            finally
            {
                _selecting = false;
            }
        }

        public bool IsPointerOverGameObject()
        {
            return IsPointerOverGameObject(-1);
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            // The pointerId is ignored. The answer is the host-set flag, or whether the host-named
            // target is active in the hierarchy, whereas Unity asks its current input module about
            // that pointer's last raycast.
            return s_PointerOverFlag || (s_PointerTarget != null && s_PointerTarget.activeInHierarchy);
        }

        protected virtual void OnEnable()
        {
            if (!s_Systems.Contains(this))
            {
                s_Systems.Add(this);
            }
        }

        protected virtual void OnDisable()
        {
            ReleasePointer();
            s_Systems.Remove(this);
        }

        /// <summary>
        /// Unlike Unity's input modules, this tracks a single pointer on mouse button 0 only, and
        /// it never calls enter or exit handlers. pointerEnter is set once, at the press.
        /// </summary>
        protected virtual void Update()
        {
            if (current != this)
            {
                return;
            }
            Vector3 mp = Input.mousePosition;
            Vector2 pos = new Vector2(mp.x, mp.y);
            if (Input.GetMouseButtonDown(0) && _pointer == null)
            {
                Press(pos);
            }
            if (_pointer != null)
            {
                Move(pos);
                if (Input.GetMouseButtonUp(0) || !Input.GetMouseButton(0))
                {
                    Release(pos);
                }
            }
        }

        internal override void OnCloned(Object source)
        {
            base.OnCloned(source);
            _selected = null;
            _selecting = false;
            _pointer = null;
        }

        internal static void ResetAll()
        {
            s_Systems.Clear();
            s_PointerOverFlag = false;
            s_PointerTarget = null;
        }

        private void Press(Vector2 pos)
        {
            GameObject target = s_PointerTarget != null && s_PointerTarget.activeInHierarchy ? s_PointerTarget : null;
            _pointer = new PointerEventData(this);
            _pointer.position = pos;
            _pointer.pressPosition = pos;
            _pointer.eligibleForClick = true;
            _pointer.pointerEnter = target;
            _lastPosition = pos;

            // Pressing elsewhere than the selected object drops the selection, as the input module does.
            if (UIExecute.GetHandler<ISelectHandler>(target) != _selected)
            {
                SetSelectedGameObject(null, _pointer);
            }
            if (target == null)
            {
                return;
            }
            GameObject press = UIExecute.ExecuteHierarchy<IPointerDownHandler>(target, h => h.OnPointerDown(_pointer));
            if (press == null)
            {
                press = UIExecute.GetHandler<IPointerClickHandler>(target);
            }
            _pointer.pointerPress = press;
            _pointer.clickTime = Time.unscaledTime;
            _pointer.pointerDrag = UIExecute.GetHandler<IDragHandler>(target);
            if (_pointer.pointerDrag != null)
            {
                UIExecute.Execute<IInitializePotentialDragHandler>(_pointer.pointerDrag, h => h.OnInitializePotentialDrag(_pointer));
            }
        }

        private void Move(Vector2 pos)
        {
            _pointer.delta = pos - _lastPosition;
            _pointer.position = pos;
            _lastPosition = pos;
            if (_pointer.pointerDrag == null)
            {
                return;
            }
            if (!_pointer.dragging)
            {
                Vector2 moved = pos - _pointer.pressPosition;
                if (_pointer.useDragThreshold && moved.sqrMagnitude < (float)pixelDragThreshold * pixelDragThreshold)
                {
                    return;
                }
                UIExecute.Execute<IBeginDragHandler>(_pointer.pointerDrag, h => h.OnBeginDrag(_pointer));
                _pointer.dragging = true;
            }
            if (_pointer.pointerPress != null && _pointer.pointerPress != _pointer.pointerDrag)
            {
                UIExecute.Execute<IPointerUpHandler>(_pointer.pointerPress, h => h.OnPointerUp(_pointer));
                _pointer.eligibleForClick = false;
                _pointer.pointerPress = null;
            }
            if (_pointer.delta.sqrMagnitude > 0f)
            {
                UIExecute.Execute<IDragHandler>(_pointer.pointerDrag, h => h.OnDrag(_pointer));
            }
        }

        private void Release(Vector2 pos)
        {
            PointerEventData data = _pointer;
            _pointer = null;
            data.position = pos;
            if (data.pointerPress != null)
            {
                UIExecute.Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
                GameObject target = s_PointerTarget != null && s_PointerTarget.activeInHierarchy ? s_PointerTarget : null;
                if (data.eligibleForClick && UIExecute.GetHandler<IPointerClickHandler>(target) == data.pointerPress)
                {
                    // Unity counts quick repeated presses on the same object in clickCount, but
                    // here every click reports 1, so a check for a double click is never true.
                    data.clickCount = 1;
                    UIExecute.Execute<IPointerClickHandler>(data.pointerPress, h => h.OnPointerClick(data));
                }
            }
            if (data.pointerDrag != null && data.dragging)
            {
                UIExecute.Execute<IEndDragHandler>(data.pointerDrag, h => h.OnEndDrag(data));
            }
        }

        private void ReleasePointer()
        {
            if (_pointer != null)
            {
                Release(_pointer.position);
            }
        }
    }

    // Sends an event to the enabled components of one object that implement the handler, like ExecuteEvents
    // (a handler's exception is logged and the others still run).
    internal static class UIExecute
    {
        internal static List<T> Handlers<T>(GameObject go) where T : class
        {
            List<T> list = new List<T>();
            if (go == null || !go.activeInHierarchy)
            {
                return list;
            }
            foreach (Component c in go.GetComponents<Component>())
            {
                T h = c as T;
                if (h == null)
                {
                    continue;
                }
                Behaviour b = c as Behaviour;
                if (b != null && !b.enabled)
                {
                    continue;
                }
                list.Add(h);
            }
            return list;
        }

        internal static bool Execute<T>(GameObject go, Action<T> call) where T : class
        {
            List<T> list = Handlers<T>(go);
            foreach (T h in list)
            {
                try
                {
                    call(h);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return list.Count > 0;
        }

        internal static GameObject GetHandler<T>(GameObject go) where T : class
        {
            Transform t = go != null ? go.transform : null;
            while (t != null)
            {
                if (Handlers<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
                t = t.parent;
            }
            return null;
        }

        internal static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> call) where T : class
        {
            GameObject handler = GetHandler<T>(go);
            if (handler != null)
            {
                Execute(handler, call);
            }
            return handler;
        }
    }
}
