// Stand-in for UnityEngine.EventSystems: the EventSystem with its selection, the event data, the
// handler interfaces and UIBehaviour; StandIn.Pointer delivers pointer events as the input module would.
using System.Collections.Generic;
using StandIn;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Keeps the selected object and tells the old one's deselect handlers and the new one's select
    /// handlers of a change; the host's Pointer finds handlers on the object or its parents and
    /// invokes them directly, with no raycasting.
    /// </summary>
    public interface IEventSystemHandler { }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerMoveHandler : IEventSystemHandler { void OnPointerMove(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class BaseEventData
    {
        private readonly EventSystem system;

        public BaseEventData(EventSystem eventSystem)
        {
            system = eventSystem;
        }

        public bool used { get; private set; }
        public void Use() => used = true;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public GameObject pointerEnter;
        public GameObject pointerPress;
        public InputButton button;
        public Vector2 position;
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    /// <summary>Holds the selected object and tells the old and new one of a change.</summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();
        private GameObject selected;
        private bool selecting;

        [SerializeField] private GameObject m_FirstSelected;

        static EventSystem()
        {
            UnityHost.Resetting += () => systems.Clear();
        }

        /// <summary>
        /// Unity returns the first enabled system and lets current be set; this stub returns the
        /// one enabled last and has no setter.
        /// </summary>
        public static EventSystem current
        {
            get { return systems.Count > 0 ? systems[systems.Count - 1] : null; }
        }

        public GameObject firstSelectedGameObject
        {
            get { return m_FirstSelected; }
            set { m_FirstSelected = value; }
        }

        public GameObject currentSelectedGameObject => selected;

        public bool alreadySelecting => selecting;

        protected virtual void OnEnable()
        {
            systems.Add(this);
        }

        protected virtual void OnDisable()
        {
            systems.Remove(this);
        }

        protected virtual void Start()
        {
            if (m_FirstSelected != null && selected == null)
            {
                SetSelectedGameObject(m_FirstSelected);
            }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        /// <summary>Raises OnDeselect on the old object's handlers, then OnSelect on the new one's.</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            if (selected == this.selected)
            {
                return;
            }
            selecting = true;
            try
            {
                GameObject old = this.selected;
                if (old != null)
                {
                    foreach (IDeselectHandler h in old.GetComponents<IDeselectHandler>())
                    {
                        if (h is Behaviour b && !b.isActiveAndEnabled)
                        {
                            continue;
                        }
                        h.OnDeselect(pointer);
                    }
                }
                this.selected = selected;
                if (selected != null)
                {
                    foreach (ISelectHandler h in selected.GetComponents<ISelectHandler>())
                    {
                        if (h is Behaviour b && !b.isActiveAndEnabled)
                        {
                            continue;
                        }
                        h.OnSelect(pointer);
                    }
                }
            }
            finally
            {
                selecting = false;
            }
        }
    }
}

namespace StandIn
{
    using UnityEngine;
    using UnityEngine.EventSystems;

    /// <summary>The host's mouse: delivers pointer events to an object as the EventSystem's input module does.</summary>
    public static class Pointer
    {
        public static void Enter(GameObject go)
        {
            PointerEventData data = Data(go);
            foreach (IPointerEnterHandler h in Handlers<IPointerEnterHandler>(go, true))
            {
                h.OnPointerEnter(data);
            }
        }

        public static void Exit(GameObject go)
        {
            PointerEventData data = Data(go);
            foreach (IPointerExitHandler h in Handlers<IPointerExitHandler>(go, true))
            {
                h.OnPointerExit(data);
            }
        }

        public static void Move(GameObject go)
        {
            PointerEventData data = Data(go);
            foreach (IPointerMoveHandler h in Handlers<IPointerMoveHandler>(go, true))
            {
                h.OnPointerMove(data);
            }
        }

        /// <summary>A press: selection moves away unless the object under the pointer takes it, then OnPointerDown.</summary>
        public static void Down(GameObject go)
        {
            EventSystem es = EventSystem.current;
            PointerEventData data = Data(go);
            GameObject selectable = Owner<ISelectHandler>(go);
            if (es != null && selectable != es.currentSelectedGameObject)
            {
                es.SetSelectedGameObject(null, data);
            }
            foreach (IPointerDownHandler h in Handlers<IPointerDownHandler>(go, false))
            {
                h.OnPointerDown(data);
            }
        }

        /// <summary>A full click: pointer down, then OnPointerClick on the object that handles it.</summary>
        public static void Click(GameObject go)
        {
            // Unity clicks only when the release lands on the pressed object; here a click always
            // follows its own press at once, with no pointer-up event.
            Down(go);
            PointerEventData data = Data(go);
            data.pointerPress = Owner<IPointerClickHandler>(go);
            foreach (IPointerClickHandler h in Handlers<IPointerClickHandler>(go, false))
            {
                h.OnPointerClick(data);
            }
        }

        private static PointerEventData Data(GameObject go)
        {
            // The event's position and button keep their defaults, (0,0) and Left.
            return new PointerEventData(EventSystem.current) { pointerEnter = go };
        }

        /// <summary>The object or nearest parent with an active handler of T.</summary>
        private static GameObject Owner<T>(GameObject go)
        {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                foreach (T h in t.gameObject.GetComponents<T>())
                {
                    if (!(h is Behaviour b) || b.isActiveAndEnabled)
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        /// <summary>Handlers on the object and, for hover events, its parents; otherwise on the nearest one that has any.</summary>
        private static List<T> Handlers<T>(GameObject go, bool allParents)
        {
            var list = new List<T>();
            if (go == null || !go.activeInHierarchy)
            {
                return list;
            }
            // For enter, exit and move each call reaches the object and every parent, whereas
            // Unity skips the parents shared by the objects left and entered.
            GameObject first = allParents ? go : Owner<T>(go);
            for (Transform t = first != null ? first.transform : null; t != null; t = allParents ? t.parent : null)
            {
                foreach (T h in t.gameObject.GetComponents<T>())
                {
                    if (!(h is Behaviour b) || b.isActiveAndEnabled)
                    {
                        list.Add(h);
                    }
                }
            }
            return list;
        }
    }
}
