// Stand-in for Unity's UI, events and event system: the controls keep their state and raise their events;
// the host's EngineHost.Click plays the event system's part for a tap. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // A call wired in the scene's data: a target object and a method name (re-pointed when copied).
    [Serializable]
    public class PersistentCall
    {
        public Object m_Target;
        public string m_MethodName;
        public object m_Argument;
        internal void Invoke(object[] eventArgs)
        {
            if (!m_Target) return;
            for (var t = m_Target.GetType(); t != null; t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == m_MethodName);
                if (m == null) continue;
                int n = m.GetParameters().Length;
                // Picks the first method whose name matches, whatever its parameter types, and
                // passes either the stored argument or the leading event arguments. Unity resolves
                // a persistent call by its name and parameter types together.
                m.Invoke(m_Target, n == 0 ? null : m_Argument != null ? new[] { m_Argument } : eventArgs.Take(n).ToArray());
                return;
            }
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] internal List<Delegate> m_Listeners = new List<Delegate>();
        protected void AddDelegate(Delegate d) { (m_Listeners ?? (m_Listeners = new List<Delegate>())).Add(d); }
        protected void RemoveDelegate(Delegate d) { m_Listeners?.Remove(d); }
        public void RemoveAllListeners() { m_Listeners?.Clear(); }
        protected void InvokeAll(params object[] args)
        {
            foreach (var p in m_PersistentCalls.ToList()) p.Invoke(args);
            foreach (var d in (m_Listeners ?? new List<Delegate>()).ToList()) d.DynamicInvoke(args);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddDelegate(call); }
        public void RemoveListener(UnityAction call) { RemoveDelegate(call); }
        public void Invoke() { InvokeAll(); }
    }
    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        /// <summary>
        /// This stub has no RemoveListener for the one-argument event, unlike Unity's
        /// UnityEvent&lt;T0&gt;, which has one.
        /// </summary>
        public void AddListener(UnityAction<T0> call) { AddDelegate(call); }
        public void Invoke(T0 arg0) { InvokeAll(arg0); }
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Start() { }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
        public int clickCount { get; set; }
        public GameObject pointerPress { get; set; }
        public bool dragging { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class BaseRaycaster : UIBehaviour { }

    // The EventTrigger component: the calls wired in the scene for each pointer event it gets.
    public enum EventTriggerType { PointerDown = 2, PointerUp, PointerClick, Drag, BeginDrag = 13, EndDrag = 14 }
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
        [Serializable] public class Entry { public EventTriggerType eventID = EventTriggerType.PointerClick; public TriggerEvent callback = new TriggerEvent(); }
        public List<Entry> triggers = new List<Entry>();
        void Execute(EventTriggerType id, BaseEventData data) { foreach (var e in triggers.ToList()) if (e.eventID == id) e.callback.Invoke(data); }
        public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
        public virtual void OnBeginDrag(PointerEventData eventData) { Execute(EventTriggerType.BeginDrag, eventData); }
        public virtual void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }
        public virtual void OnEndDrag(PointerEventData eventData) { Execute(EventTriggerType.EndDrag, eventData); }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get { return FindObjectOfType<EventSystem>(); } }
        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }
        public bool IsPointerOverGameObject(int pointerId)
        {
            var ped = new PointerEventData(this) { position = Input.mousePosition };
            var results = new List<RaycastResult>();
            foreach (var gr in FindObjectsOfType<UnityEngine.UI.GraphicRaycaster>()) gr.Raycast(ped, results);
            return results.Count > 0;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public Material material { get; set; }
        /// <summary>
        /// The base graphic reports no texture here, where Unity's Graphic returns the default
        /// white texture.
        /// </summary>
        public virtual Texture mainTexture { get { return null; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        // Where the graphic lies on the screen: its position in pixels and the size of its rect.
        internal bool Contains(Vector2 p)
        {
            var rt = rectTransform;
            if (rt == null) return false;
            var s = rt.lossyScale; var c = rt.position; var size = rt.sizeDelta;
            // Reads the world position as screen pixels and ignores rotation and any camera.
            // Unity's raycaster maps the screen point through the canvas camera.
            float x0 = c.x - rt.pivot.x * size.x * s.x, y0 = c.y - rt.pivot.y * size.y * s.y;
            return p.x >= x0 && p.y >= y0 && p.x <= x0 + size.x * s.x && p.y <= y0 + size.y * s.y;
        }
    }
    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        string m_Text = "";
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public override Texture mainTexture { get { return sprite == null ? null : sprite.texture; } }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public override Texture mainTexture { get { return texture; } }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        /// <summary>
        /// Checks only its own flag and active state. Unity also blocks the click when a parent
        /// CanvasGroup has interactable off, and it accepts only the left button.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) { if (interactable && isActiveAndEnabled) onClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : Events.UnityEvent<bool> { }
        bool m_IsOn;
        ToggleGroup m_Group;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.UnregisterToggle(this);
                m_Group = value;
                if (value != null) { value.RegisterToggle(this); if (m_IsOn && isActiveAndEnabled) value.NotifyToggleOn(this); }
            }
        }
        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }
        void Set(bool value, bool send)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && isActiveAndEnabled)
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)) { m_IsOn = true; m_Group.NotifyToggleOn(this); }
            }
            if (send && m_IsOn == value) onValueChanged.Invoke(m_IsOn);
        }
        public void OnPointerClick(PointerEventData eventData) { if (interactable && isActiveAndEnabled) isOn = !isOn; }
    }

    public class ToggleGroup : UIBehaviour
    {
        readonly List<Toggle> m_Toggles = new List<Toggle>();
        public bool allowSwitchOff { get; set; }
        public void RegisterToggle(Toggle t) { if (!m_Toggles.Contains(t)) m_Toggles.Add(t); }
        public void UnregisterToggle(Toggle t) { m_Toggles.Remove(t); }
        public void NotifyToggleOn(Toggle toggle) { foreach (var t in m_Toggles.ToList()) if (t != toggle) t.isOn = false; }
        public bool AnyTogglesOn() { return m_Toggles.Any(t => t && t.isOn); }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : Events.UnityEvent<float> { }
        float m_Value;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        /// <summary>
        /// These are plain properties, so changing minValue or maxValue does not re-clamp the
        /// current value here, unlike Unity's Slider, which does.
        /// </summary>
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public bool wholeNumbers { get; set; }
        public float value
        {
            get { return m_Value; }
            set
            {
                var v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (m_Value == v) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : Events.UnityEvent<string> { }
        string m_Text = "";
        /// <summary>
        /// In Unity, InputField.onValueChanged is an OnChangeEvent and SubmitEvent is the type of
        /// onEndEdit. Here onValueChanged takes the SubmitEvent type.
        /// </summary>
        public SubmitEvent onValueChanged { get; set; } = new SubmitEvent();
        public string text { get { return m_Text; } set { var v = value ?? ""; if (v == m_Text) return; m_Text = v; onValueChanged.Invoke(v); } }
    }

    public class Canvas : Behaviour { }

    public class GraphicRaycaster : BaseRaycaster
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            // Results stay in hierarchy order rather than being sorted by depth as in Unity's
            // GraphicRaycaster, and no canvas or camera settings are checked.
            foreach (var g in GetComponentsInChildren<Graphic>())
                if (g.raycastTarget && g.enabled && g.Contains(eventData.position)) resultAppendList.Add(new RaycastResult { gameObject = g.gameObject });
        }
    }
}

namespace UnityEngine
{
    // The event system's part, for the host: a tap or a drag on a UI object sends the pointer events, each to the
    // first object up the hierarchy that handles it, to all its active handlers, as Unity's event system does.
    public static partial class EngineHost
    {
        public static void Tap(GameObject go)
        {
            var data = new PointerEventData(EventSystem.current) { position = MousePosition, pressPosition = MousePosition, pointerPress = go, clickCount = 1 };
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
        }

        // A press held on a UI object, and its release (with no click): what a long press sends.
        public static void PointerDown(GameObject go)
        {
            var data = new PointerEventData(EventSystem.current) { position = MousePosition, pressPosition = MousePosition, pointerPress = go };
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
        }
        public static void PointerUp(GameObject go)
        {
            var data = new PointerEventData(EventSystem.current) { position = MousePosition, pressPosition = MousePosition, pointerPress = go };
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
        }

        public static void Drag(GameObject go, Vector2 from, Vector2 to)
        {
            var data = new PointerEventData(EventSystem.current) { position = from, pressPosition = from, pointerPress = go };
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            Send<IBeginDragHandler>(go, h => h.OnBeginDrag(data));
            data.position = to; data.delta = to - from; data.dragging = true;
            Send<IDragHandler>(go, h => h.OnDrag(data));
            Send<IEndDragHandler>(go, h => h.OnEndDrag(data));
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
        }

        static void Send<T>(GameObject go, Action<T> handle)
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                var handlers = t.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
                if (handlers.Count == 0) continue;
                foreach (var h in handlers) handle(h);
                return;
            }
        }
    }
}
