// Stand-in for Unity's UI (UnityEngine.UI), events (UnityEngine.Events) and pointer events
// (UnityEngine.EventSystems): the components keep their state; the player's click, down, exit and
// type commands send the pointer events that Unity's event system would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Listeners added in code, and the persistent calls that the player's table sets.</summary>
    public abstract class UnityEventBase
    {
        internal readonly List<KeyValuePair<Object, string>> persistent = new List<KeyValuePair<Object, string>>();
        internal readonly List<object> persistentArgs = new List<object>();
        public void AddPersistentCall(Object target, string method, object arg = null)
        {
            persistent.Add(new KeyValuePair<Object, string>(target, method));
            persistentArgs.Add(arg);
        }
        public int GetPersistentEventCount() { return persistent.Count; }
        protected void InvokePersistent(object dynamicArg)
        {
            for (int i = 0; i < persistent.Count; i++)
            {
                Object target = persistent[i].Key;
                if (target == null) continue;
                object arg = persistentArgs[i] ?? dynamicArg;
                MethodInfo mi = EngineRuntime.FindMethod(target.GetType(), persistent[i].Value, arg == null ? 0 : 1);
                if (mi == null) { Debug.LogError("Missing method " + persistent[i].Value + " on " + target.name); continue; }
                try { mi.Invoke(target, arg == null ? null : new[] { arg }); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }
        public abstract void RemoveAllListeners();
        internal UnityEventBase CloneEvent(Func<Object, Object> remap)
        {
            UnityEventBase c = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            for (int i = 0; i < persistent.Count; i++) c.AddPersistentCall(remap(persistent[i].Key), persistent[i].Value, persistentArgs[i]);
            return c;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction a) { calls.Add(a); }
        public void RemoveListener(UnityAction a) { calls.Remove(a); }
        public override void RemoveAllListeners() { calls.Clear(); }
        public void Invoke()
        {
            InvokePersistent(null);
            foreach (UnityAction a in calls.ToList())
            {
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> a) { calls.Add(a); }
        public void RemoveListener(UnityAction<T0> a) { calls.Remove(a); }
        public override void RemoveAllListeners() { calls.Clear(); }
        public void Invoke(T0 v)
        {
            InvokePersistent(v);
            foreach (UnityAction<T0> a in calls.ToList())
            {
                try { a(v); } catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }

    public class BaseEventData { public GameObject selectedObject; }
    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public Vector2 position, delta, pressPosition;
        public GameObject pointerPress, pointerEnter, pointerDrag;
        public InputButton button;
        public int clickCount = 1, pointerId;
        public PointerEventData(EventSystem system) { }
    }

    public class UIBehaviour : MonoBehaviour
    {
        public bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem currentField;
        /// <summary>
        /// Creates an EventSystem object the first time it is read while none is set, whereas
        /// Unity's EventSystem.current stays null until an enabled EventSystem exists.
        /// </summary>
        public static EventSystem current { get { return currentField ?? (currentField = new GameObject("EventSystem").AddComponent<EventSystem>()); } set { currentField = value; } }
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject g) { currentSelectedGameObject = g; }
        /// <summary>
        /// Always false in this stub, for any pointer id, so no pointer is ever reported over UI;
        /// Unity's returns true while the pointer is over a UI element that takes raycasts.
        /// </summary>
        public bool IsPointerOverGameObject() { return false; }
        public bool IsPointerOverGameObject(int pointerId) { return false; }

        /// <summary>
        /// Why a pointer can't reach an object: inactive, scaled to 0, or under a CanvasGroup that
        /// blocks no raycasts; null when it can.
        /// </summary>
        public static string Unreachable(GameObject g)
        {
            if (g == null) return "no such object";
            if (!g.activeInHierarchy) return "inactive";
            bool ignoreParents = false;
            for (Transform t = g.transform; t != null; t = t.parent)
            {
                Vector3 s = t.localScale;
                if (Math.Abs(s.x) < 1e-4f || Math.Abs(s.y) < 1e-4f) return "scaled to 0 (" + t.name + ")";
                if (ignoreParents) continue;
                foreach (CanvasGroup cg in t.GetComponents<CanvasGroup>())
                {
                    if (!cg.enabled) continue;
                    if (!cg.blocksRaycasts) return "under a CanvasGroup that blocks no raycasts (" + t.name + ")";
                    if (cg.ignoreParentGroups) ignoreParents = true;
                }
            }
            return null;
        }

        /// <summary>Sends a pointer event to the nearest object up the hierarchy that handles it, as ExecuteEvents does.</summary>
        public static bool Execute<T>(GameObject g, Action<T, PointerEventData> call) where T : IEventSystemHandler
        {
            PointerEventData data = new PointerEventData(null) { pointerPress = g, pointerEnter = g };
            for (Transform t = g.transform; t != null; t = t.parent)
            {
                List<T> hs = t.GetComponents<Component>().OfType<T>().Where(h => !(h is Behaviour) || ((Behaviour)(object)h).isActiveAndEnabled).ToList();
                if (hs.Count == 0) continue;
                foreach (T h in hs)
                {
                    try { call(h, data); } catch (Exception e) { Debug.LogException(e); }
                }
                return true;
            }
            return false;
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        /// <summary>
        /// Sets color.a at once and ignores duration and ignoreTimeScale, while Unity's fades the
        /// CanvasRenderer's alpha over time and leaves color unchanged.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color.a = alpha; }
        /// <summary>
        /// Does nothing here; Unity's resizes the RectTransform to the native pixel size of the
        /// sprite or texture.
        /// </summary>
        public void SetNativeSize() { }
    }
    public class MaskableGraphic : Graphic { }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public class Font : Object { }

    public class Text : MaskableGraphic
    {
        string textField = "";
        public virtual string text { get { return textField; } set { textField = value ?? ""; } }
        public int fontSize = 14;
        public Font font;
        public TextAnchor alignment;
        public bool supportRichText = true;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public Sprite sprite, overrideSprite;
        public Type type;
        public FillMethod fillMethod;
        public float fillAmount = 1;
        public bool preserveAspect, fillClockwise = true;
        public int fillOrigin;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
        public bool IsInteractable()
        {
            if (!interactable) return false;
            // Every enabled CanvasGroup up to the root is checked here; Unity's Selectable stops
            // climbing at a group with ignoreParentGroups set.
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>()) if (g.enabled && !g.interactable) return false;
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        /// <summary>
        /// Any mouse button clicks here, because eventData.button is ignored; Unity's Button
        /// invokes onClick only for the left button.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) onClick.Invoke(); }
    }

    public class ToggleGroup : UIBehaviour { public bool allowSwitchOff; }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        public Graphic graphic;
        bool on = true;
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                if (group != null && value)
                    foreach (Toggle t in Object.FindObjectsOfType<Toggle>()) if (t != this && t.group == group) t.isOn = false;
                onValueChanged.Invoke(on);
            }
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            // As with Button, eventData.button is ignored, unlike Unity's Toggle, which reacts
            // only to the left button.
            if (!IsActive() || !IsInteractable()) return;
            if (on && group != null && !group.allowSwitchOff) return;
            isOn = !on;
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin }
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public Text textComponent, placeholder;
        public int characterLimit;
        public ContentType contentType;
        string value = "";
        /// <summary>Typed text, cut to the character limit; the text component shows it.</summary>
        public string text
        {
            get { return value; }
            set
            {
                string v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (this.value == v) return;
                this.value = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }
        public bool isFocused { get; private set; }
        public void ActivateInputField() { isFocused = true; }
        public void DeactivateInputField() { isFocused = false; }
        /// <summary>What a user's typing does: the text changes, then editing ends.</summary>
        public void Type(string typed) { text = typed; onEndEdit.Invoke(this.value); }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue, maxValue = 1;
        float v;
        public float value { get { return v; } set { float n = Mathf.Clamp(value, minValue, maxValue); if (n == v) return; v = n; onValueChanged.Invoke(v); } }
    }

    /// <summary>
    /// These are plain fields, so setting value neither clamps it to 0..1 nor raises an event,
    /// unlike Unity's Scrollbar.
    /// </summary>
    public class Scrollbar : Selectable { public float value, size; }
    /// <summary>
    /// Setting normalizedPosition here moves no content, unlike Unity's ScrollRect.
    /// </summary>
    public class ScrollRect : UIBehaviour { public RectTransform content; public Vector2 normalizedPosition; }
    /// <summary>
    /// These components have empty bodies in this stub: nothing is masked, outlined, shadowed, laid
    /// out, fitted or raycast, all of which the Unity components do.
    /// </summary>
    public class Mask : UIBehaviour { }
    public class Outline : UIBehaviour { }
    public class Shadow : UIBehaviour { }
    public class GridLayoutGroup : UIBehaviour { }
    public class HorizontalLayoutGroup : UIBehaviour { }
    public class VerticalLayoutGroup : UIBehaviour { }
    public class ContentSizeFitter : UIBehaviour { }
    public class GraphicRaycaster : UIBehaviour { }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }
        public ScaleMode uiScaleMode;
        public ScreenMatchMode screenMatchMode;
        /// <summary>
        /// Unity's CanvasScaler starts with a reference resolution of 800 by 600; this stub starts
        /// at 1080 by 1920.
        /// </summary>
        public Vector2 referenceResolution = new Vector2(1080, 1920);
        public float matchWidthOrHeight;
    }
}
