// Stand-in for the Unity engine (not Unity itself): UnityEngine.UI and UnityEngine.Events, with only
// the members the scripts call. Nothing is drawn; a press is onClick.Invoke().
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        /// <summary>
        /// This also drops the calls that a view's onClick attribute added, which in Unity are
        /// persistent and survive RemoveAllListeners.
        /// </summary>
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public bool preserveAspect { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
        public bool interactable { get; set; } = true;
    }

    /// <summary>The typed text shows in the field's first child Text; a change raises onValueChanged.</summary>
    public class InputField : Behaviour
    {
        public class OnChangeEvent : UnityEvent<string> { }
        string mText = string.Empty;
        public OnChangeEvent onValueChanged { get; } = new OnChangeEvent();

        public string text
        {
            get { return mText; }
            set
            {
                if (mText == value) return;
                mText = value;
                foreach (Text shown in GetComponentsInChildren<Text>(true)) { shown.text = value; break; }
                onValueChanged.Invoke(value);
            }
        }
    }
}
