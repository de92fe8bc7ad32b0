// Stand-in for the Unity engine's UI, events and event system, not the engine: the controls, graphics
// and events that the game's scripts call, each doing its plain work without rendering.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Listeners added while the event is raised are called from the next raise on.
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        public void Invoke()
        {
            foreach (var listener in listeners.ToList())
            {
                listener();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (var listener in listeners.ToList())
            {
                listener(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }

    public class BaseEventData
    {
        /// <summary>
        /// The eventSystem argument is ignored here and nothing is stored, whereas Unity's
        /// BaseEventData keeps it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface ISubmitHandler : IEventSystemHandler
    {
        void OnSubmit(BaseEventData eventData);
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<ISubmitHandler> submitHandler { get; } = (handler, data) => handler.OnSubmit(data);

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            // Every component of type T on the target gets the call, even a disabled one or one on
            // an inactive object. Unity skips those, sending only to an active object's active,
            // enabled handlers. The return value, whether any handler was found, is the same in
            // both.
            var handlers = target.components.OfType<T>().ToList();
            foreach (var handler in handlers)
            {
                functor(handler, eventData);
            }
            return handlers.Count > 0;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
    }

    public class RawImage : Graphic
    {
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Outline : MonoBehaviour
    {
        public Color effectColor { get; set; }
    }

    /// <summary>
    /// A submit (the host's tap, or the back button's) reaches an active, interactable control only.
    /// </summary>
    public class Selectable : MonoBehaviour, ISubmitHandler
    {
        public bool interactable { get; set; } = true;

        public Graphic targetGraphic { get; set; }

        public void OnSubmit(BaseEventData eventData)
        {
            if (gameObject.activeInHierarchy && enabled && interactable)
            {
                Press();
            }
        }

        protected virtual void Press()
        {
        }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; } = new UnityEvent();

        protected override void Press() => onClick.Invoke();
    }

    public class Toggle : Selectable
    {
        private bool value;

        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

        public bool isOn
        {
            get => value;
            set
            {
                if (this.value == value)
                {
                    return;
                }
                this.value = value;
                onValueChanged.Invoke(value);
            }
        }

        protected override void Press() => isOn = !isOn;
    }

    /// <summary>
    /// Unity's default range, 0 to 1.
    /// </summary>
    public class Slider : Selectable
    {
        private float current;

        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

        public float value
        {
            get => current;
            set
            {
                var clamped = Math.Clamp(value, 0f, 1f);
                if (current == clamped)
                {
                    return;
                }
                current = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }

    public class InputField : Selectable
    {
        private string current = "";

        public UnityEvent<string> onValueChanged { get; } = new UnityEvent<string>();

        public string text
        {
            get => current;
            set
            {
                if (current == value)
                {
                    return;
                }
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Selectable
    {
        private int current;

        public class OptionData
        {
            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        public List<OptionData> options { get; } = new List<OptionData>();

        /// <summary>
        /// The Text that shows the chosen option.
        /// </summary>
        public Text captionText { get; set; }

        public UnityEvent<int> onValueChanged { get; } = new UnityEvent<int>();

        public int value
        {
            get => current;
            set
            {
                var clamped = Math.Clamp(value, 0, Math.Max(options.Count - 1, 0));
                if (current == clamped)
                {
                    return;
                }
                current = clamped;
                RefreshShownValue();
                onValueChanged.Invoke(clamped);
            }
        }

        public void RefreshShownValue()
        {
            // With no options the caption is left as it was. Unity's RefreshShownValue instead
            // sets the caption to an empty string when there is nothing to show.
            if (captionText != null && current < options.Count)
            {
                captionText.text = options[current].text;
            }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition { get; set; }
    }

    /// <summary>
    /// Sets one side of its rect from the other whenever the rect changes, for Unity's default aspect
    /// ratio of 1.
    /// </summary>
    public class AspectRatioFitter : MonoBehaviour
    {
        public enum AspectMode { None, WidthControlsHeight, HeightControlsWidth }

        private AspectMode mode;
        private bool fitting;

        public AspectMode aspectMode
        {
            get => mode;
            set
            {
                mode = value;
                ((RectTransform)transform).anchorMin = ((RectTransform)transform).anchorMin;
            }
        }

        internal void Fit(RectTransform rectTransform, Vector2 parentSize)
        {
            if (fitting || mode == AspectMode.None)
            {
                return;
            }
            fitting = true;
            var rect = rectTransform.rect;
            if (mode == AspectMode.WidthControlsHeight)
            {
                rectTransform.SetSize(1, rect.width, parentSize);
            }
            else
            {
                rectTransform.SetSize(0, rect.height, parentSize);
            }
            fitting = false;
        }
    }
}
