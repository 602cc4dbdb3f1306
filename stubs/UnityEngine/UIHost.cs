// Stand-in for the player's touches on the UI (engine not available here): the host's UI part of the Host API, and the UI reset hook.
// Click(name): active Button/Toggle of that name that is interactable and not behind a CanvasGroup blocking raycasts
//   (the first such in enable order); pointer down (selects it in EventSystem.current, if any), pointer up, click.
// SetPointerOverUI(flag): what EventSystem.IsPointerOverGameObject answers (also true while a pointer target is set).
// Pointer(name, down): IPointerDownHandler / IPointerUpHandler on the named active object (first handler up its parents).
// Drag(name, delta): at once, begin-drag, one drag with that delta, end-drag on the named object's drag handler.
// Drag(name, from, to, seconds): the named object is under the pointer while Host.Slide(from, to, seconds) runs its frames;
//   the EventSystem turns the slide into pointer down, begin-drag (past 10 px), drags, end-drag, pointer up.
// SetPointerTarget(name): the object under the pointer for Host.Tap / Slide / Hold until cleared with null.
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Host
    {
        public static bool Click(string name)
        {
            Selectable target = null;
            foreach (Selectable s in new List<Selectable>(Selectable.allSelectables))
            {
                if (s == null || !(s is Button || s is Toggle) || s.gameObject.name != name || !s.IsActive())
                {
                    continue;
                }
                if (s.IsInteractable() && CanvasGroup.Allows(s.gameObject, false))
                {
                    target = s;
                    break;
                }
            }
            if (target == null)
            {
                return false;
            }
            GameObject go = target.gameObject;
            EventSystem es = EventSystem.current;
            PointerEventData data = NewPointerData(es, go);
            UIExecute.ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            if (es != null)
            {
                es.SetSelectedGameObject(go, data);
            }
            UIExecute.ExecuteHierarchy<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            data.clickCount = 1;
            UIExecute.ExecuteHierarchy<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            return true;
        }

        public static void SetPointerOverUI(bool over)
        {
            EventSystem.s_PointerOverFlag = over;
        }

        public static bool SetPointerTarget(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                EventSystem.s_PointerTarget = null;
                return true;
            }
            GameObject go = GameObject.Find(name);
            EventSystem.s_PointerTarget = go;
            return go != null;
        }

        public static bool Pointer(string name, bool down)
        {
            GameObject go = GameObject.Find(name);
            if (go == null)
            {
                return false;
            }
            PointerEventData data = NewPointerData(EventSystem.current, go);
            if (down)
            {
                return UIExecute.ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(data)) != null;
            }
            return UIExecute.ExecuteHierarchy<IPointerUpHandler>(go, h => h.OnPointerUp(data)) != null;
        }

        public static bool Drag(string name, Vector2 delta)
        {
            GameObject go = GameObject.Find(name);
            GameObject handler = UIExecute.GetHandler<IDragHandler>(go);
            if (handler == null)
            {
                return false;
            }
            PointerEventData data = NewPointerData(EventSystem.current, go);
            data.pointerDrag = handler;
            UIExecute.Execute<IInitializePotentialDragHandler>(handler, h => h.OnInitializePotentialDrag(data));
            UIExecute.Execute<IBeginDragHandler>(handler, h => h.OnBeginDrag(data));
            data.dragging = true;
            data.delta = delta;
            data.position = data.position + delta;
            UIExecute.Execute<IDragHandler>(handler, h => h.OnDrag(data));
            UIExecute.Execute<IEndDragHandler>(handler, h => h.OnEndDrag(data));
            return true;
        }

        public static bool Drag(string name, Vector2 from, Vector2 to, float seconds = 0.2f)
        {
            if (!SetPointerTarget(name))
            {
                return false;
            }
            try
            {
                Slide(from, to, seconds);
            }
            finally
            {
                EventSystem.s_PointerTarget = null;
            }
            return true;
        }

        private static PointerEventData NewPointerData(EventSystem es, GameObject go)
        {
            Vector3 mp = Input.mousePosition;
            PointerEventData data = new PointerEventData(es);
            data.position = new Vector2(mp.x, mp.y);
            data.pressPosition = data.position;
            data.pointerEnter = go;
            data.pointerPress = go;
            data.eligibleForClick = true;
            return data;
        }
    }

    internal static partial class EngineHooks
    {
        static partial void ResetUI()
        {
            EventSystem.ResetAll();
            Selectable.ResetAll();
        }
    }
}
