// Stand-in for Unity's UI (UnityEngine.UI: Text, Image, RawImage, Button, InputField, CanvasScaler, ScrollRect;
// UnityEngine.Events: UnityEvent, UnityAction; UnityEngine.EventSystems: EventSystem, pointer handlers)
// and for Unity UI Extensions (UnityEngine.UI.Extensions: HorizontalScrollSnap). Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        [SerializeField] float m_FillAmount = 1f;
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture;
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        /// <summary>
        /// Nothing in this stub invokes onClick by itself, whereas in Unity a click on an active,
        /// interactable button fires it.
        /// </summary>
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : MonoBehaviour
    {
        /// <summary>
        /// Setting text here is a plain field write, unlike Unity, where the setter also raises
        /// onValueChanged.
        /// </summary>
        public string text = "";
    }

    public class CanvasScaler : MonoBehaviour { }

    public class ScrollRect : MonoBehaviour { }
}

namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour { }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public int pixelDragThreshold = 10;
    }

    public class PointerEventData
    {
        /// <summary>
        /// The event system passed in is dropped in this stub, while Unity's event data keeps it.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
