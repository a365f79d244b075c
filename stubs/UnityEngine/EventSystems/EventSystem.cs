// Stand-in of the Unity engine (UnityEngine.EventSystems): the EventSystem with its selection and its input module run
// each frame, the event data, and the handler interfaces with ExecuteEvents sending to them, as in Unity. Input has
// no pointer and nothing is rendered, so the built-in raycasters hit nothing; events sent by code reach their handlers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }

        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();

        GameObject selected;
        bool selecting;
        BaseEventData dummyData;

        /// <summary>The first enabled EventSystem; setting one puts it first.</summary>
        public static EventSystem current
        {
            get
            {
                systems.RemoveAll(s => s == null);
                return systems.Count > 0 ? systems[0] : null;
            }
            set
            {
                int index = systems.IndexOf(value);
                if (index < 0) return;
                systems.RemoveAt(index);
                systems.Insert(0, value);
            }
        }

        public GameObject currentSelectedGameObject => selected;

        protected override void OnEnable()
        {
            base.OnEnable();
            systems.Add(this);
        }

        protected override void OnDisable()
        {
            systems.Remove(this);
            base.OnDisable();
        }

        /// <summary>As Unity: the current EventSystem lets its first active input module process.</summary>
        protected virtual void Update()
        {
            if (current != this) return;
            BaseInputModule module = GetComponents<BaseInputModule>().FirstOrDefault(m => m.isActiveAndEnabled);
            if (module != null) module.Process();
        }

        BaseEventData BaseEventDataCache => dummyData ??= new BaseEventData(this);

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, BaseEventDataCache);

        /// <summary>The old selection gets OnDeselect, the new one OnSelect, as in Unity.</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selecting)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            selecting = true;
            try
            {
                if (selected == this.selected) return;
                ExecuteEvents.Execute(this.selected, pointer, ExecuteEvents.deselectHandler);
                this.selected = selected;
                ExecuteEvents.Execute(this.selected, pointer, ExecuteEvents.selectHandler);
            }
            finally
            {
                selecting = false;
            }
        }

        /// <summary>
        /// Always false in this stub, because input has no pointer; in Unity the answer comes from
        /// the current input module's pointer state.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) => false;

        /// <summary>Asks every active raycaster, nearest first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (BaseRaycaster module in RaycasterManager.GetRaycasters())
                if (module != null && module.IsActive()) module.Raycast(eventData, raycastResults);
            // Results are ordered by distance alone; Unity's comparer also weighs
            // sortOrderPriority, renderOrderPriority, depth, sorting layer, sortingOrder and index
            // before falling back to distance.
            raycastResults.Sort((a, b) => a.distance.CompareTo(b.distance));
        }

        public override string ToString() => "EventSystem: " + (selected != null ? selected.name : "none selected");
    }

    internal static class RaycasterManager
    {
        static readonly List<BaseRaycaster> raycasters = new List<BaseRaycaster>();

        internal static void Add(BaseRaycaster r) { if (!raycasters.Contains(r)) raycasters.Add(r); }
        internal static void Remove(BaseRaycaster r) => raycasters.Remove(r);

        internal static List<BaseRaycaster> GetRaycasters()
        {
            raycasters.RemoveAll(r => r == null);
            return raycasters.ToList();
        }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract Camera eventCamera { get; }
        public virtual int sortOrderPriority => int.MinValue;

        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

        protected override void OnEnable()
        {
            base.OnEnable();
            RaycasterManager.Add(this);
        }

        protected override void OnDisable()
        {
            RaycasterManager.Remove(this);
            base.OnDisable();
        }

        public override string ToString() => "Name: " + gameObject + "\neventCamera: " + eventCamera;
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        [NonSerialized] protected List<RaycastResult> m_RaycastResultCache = new List<RaycastResult>();

        protected EventSystem eventSystem => GetComponent<EventSystem>();

        public abstract void Process();
        public virtual bool IsPointerOverGameObject(int pointerId) => false;

        protected static RaycastResult FindFirstRaycast(List<RaycastResult> candidates)
        {
            foreach (RaycastResult r in candidates)
                if (r.gameObject != null) return r;
            return new RaycastResult();
        }
    }

    #region Event data

    public abstract class AbstractEventData
    {
    }

    public class BaseEventData : AbstractEventData
    {
        /// <summary>
        /// The event system argument is ignored and nothing is kept. Unity stores it so that
        /// currentInputModule and selectedObject can be read, and it also offers used, Use and
        /// Reset, which this stub lacks.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        /// <summary>
        /// Only Left is defined here, while Unity also has Right and Middle.
        /// </summary>
        public enum InputButton { Left = 0 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public GameObject pointerEnter { get; set; }
        public GameObject rawPointerPress { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public List<GameObject> hovered = new List<GameObject>();
        public bool eligibleForClick { get; set; }
        public int pointerId { get; set; } = -1;
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public float clickTime { get; set; }
        public int clickCount { get; set; }
        public InputButton button { get; set; }

        /// <summary>
        /// This is a plain property. In Unity, setting a different value first moves the old one
        /// into lastPress, which this stub does not have.
        /// </summary>
        public GameObject pointerPress { get; set; }

        public override string ToString() => "<b>Position</b>: " + position + "\n<b>button</b>: " + button + "\n<b>pointerEnter</b>: " + pointerEnter + "\n<b>pointerPress</b>: " + pointerPress;
    }

    public struct RaycastResult
    {
        GameObject m_GameObject;

        public GameObject gameObject { get => m_GameObject; set => m_GameObject = value; }
        public BaseRaycaster module;
        public float distance;
        public float index;
        public int depth;
        public int sortingOrder;
        public Vector3 worldPosition;
        public Vector3 worldNormal;

        public bool isValid => module != null && gameObject != null;

        public override string ToString() => gameObject == null ? "" : "Name: " + gameObject + "\nmodule: " + module + "\ndistance: " + distance;
    }

    #endregion

    #region Handlers

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    /// <summary>Sends an event to the handlers on an object: its active and enabled components that implement the interface.</summary>
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter((PointerEventData)d);
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit((PointerEventData)d);
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown((PointerEventData)d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp((PointerEventData)d);
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick((PointerEventData)d);
        public static EventFunction<ISelectHandler> selectHandler { get; } = (h, d) => h.OnSelect(d);
        public static EventFunction<IDeselectHandler> deselectHandler { get; } = (h, d) => h.OnDeselect(d);

        static List<T> Handlers<T>(GameObject go) where T : IEventSystemHandler
        {
            var list = new List<T>();
            if (go == null || !go.activeInHierarchy) return list;
            foreach (Component c in go.GetComponents<Component>())
                if (c is T handler && (!(c is Behaviour b) || b.isActiveAndEnabled))
                    list.Add(handler);
            return list;
        }

        /// <summary>True when a handler got the event; an exception in one is logged and the others still get it.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);
            foreach (T handler in handlers)
            {
                try
                {
                    functor(handler, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        /// <summary>Sends to the first object from the target up that handles the event, and returns it.</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
                if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
            return null;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }
    }

    #endregion
}
