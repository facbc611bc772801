// Stand-in for the Unity engine's UI (not Unity): texts, images, buttons and canvas groups hold their state;
// nothing is drawn. Button.Select makes the button the EventSystem's current selection.
using System;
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

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        static EventSystem current_;
        public static EventSystem current { get { return current_ ? current_ : (current_ = (EventSystem)Object.FindObjectOfType(typeof(EventSystem))); } set { current_ = value; } }
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        float fadeFrom = 1, fadeTo = 1, fadeStart, fadeTime;
        /// <summary>The alpha that CrossFadeAlpha tweens (the canvas renderer's), in real time.</summary>
        public float crossFadeAlpha { get { return fadeTime <= 0 ? fadeTo : Mathf.Lerp(fadeFrom, fadeTo, (Time.realtimeSinceStartup - fadeStart) / fadeTime); } }
        /// <summary>
        /// The ignoreTimeScale argument is ignored in this stub, so the fade always runs on real
        /// time, unlike Unity, where passing false makes the fade follow scaled time and pause when
        /// Time.timeScale is zero.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fadeFrom = crossFadeAlpha; fadeTo = alpha; fadeStart = Time.realtimeSinceStartup; fadeTime = duration;
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public void Select()
        {
            if (EventSystems.EventSystem.current) EventSystems.EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}
