// Stand-in for the engine's UI components (UnityEngine.UI), with the members that the scripts and the example use.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>
    /// These derive from Component, not MonoBehaviour as in Unity, so they get no Awake, Start or
    /// Update.
    /// </summary>
    public class Text : Component { public string text = ""; }

    public class InputField : Component { public string text = ""; }

    public class Image : Component { public Sprite sprite; }

    public class Slider : Component { public float value; }

    public class Button : Component
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool IsActive() => gameObject.activeInHierarchy;

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) => listeners.Add(call);

            public void Invoke()
            {
                foreach (Action listener in listeners.ToArray())
                    Engine.Safe(listener);
            }
        }
    }
}
