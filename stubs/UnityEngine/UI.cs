// Stand-in for the Unity engine: the UI texts, images and buttons, and the selection.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        /// <summary>
        /// Always present here, while Unity's EventSystem.current is null until an EventSystem
        /// component is active.
        /// </summary>
        public static EventSystem current = new EventSystem();
        public GameObject currentSelectedGameObject;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();

        public void Select()
        {
            EventSystems.EventSystem.current.currentSelectedGameObject = gameObject;
        }
    }
}
