// Stand-in for the engine's UI: texts, images, buttons, sliders and input fields that hold their
// state; nothing is drawn. The host clicks buttons and types into fields.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase Copy();
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }

        internal override UnityEventBase Copy()
        {
            UnityEvent copy = (UnityEvent)Activator.CreateInstance(GetType());
            copy.listeners.AddRange(listeners);
            return copy;
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }

        internal override UnityEventBase Copy()
        {
            UnityEvent<T0> copy = (UnityEvent<T0>)Activator.CreateInstance(GetType());
            copy.listeners.AddRange(listeners);
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        /// <summary>
        /// A plain field: values outside 0 to 1 are stored as given, unlike Unity's Image, which
        /// clamps fillAmount.
        /// </summary>
        public float fillAmount = 1f;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;

        /// <summary>Focus is not modelled: the host clicks by name.</summary>
        public void Select() { }
    }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent { }
    }

    public class Slider : Selectable
    {
        public float minValue;
        public float maxValue = 1f;
        private float current;

        public float value
        {
            get { return current; }
            // Setting value only clamps and stores it; no change event fires, whereas Unity's
            // Slider calls its onValueChanged.
            set { current = Mathf.Clamp(value, minValue, maxValue); }
        }
    }

    /// <summary>Holds its text, shows it on its child "Text" (its "Placeholder" only while it is
    /// empty), and calls onValueChanged whenever the text changes.</summary>
    public class InputField : Selectable
    {
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        private string current = "";

        public class OnChangeEvent : UnityEvent<string> { }

        public string text
        {
            get { return current; }
            set
            {
                string v = value ?? "";
                if (v == current)
                {
                    return;
                }
                current = v;
                // Finds the shown Text and the placeholder by child name, where Unity's InputField
                // uses its textComponent and placeholder references.
                Text shown = transform.Find("Text")?.GetComponent<Text>();
                if (shown != null)
                {
                    shown.text = v;
                }
                Text placeholder = transform.Find("Placeholder")?.GetComponent<Text>();
                if (placeholder != null)
                {
                    placeholder.enabled = v.Length == 0;
                }
                onValueChanged.Invoke(v);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }

    /// <summary>Keeps the input axis names the game gives it.</summary>
    public class StandaloneInputModule : Behaviour
    {
        public string horizontalAxis = "Horizontal";
        public string verticalAxis = "Vertical";
        public string submitButton = "Submit";
        public string cancelButton = "Cancel";
    }
}
