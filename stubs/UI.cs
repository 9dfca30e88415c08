// Sustituto de Unity: lo que los scripts usan de su UI y de TextMesh Pro.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Button : Component
    {
        // El botón que tiene la selección, como la lleva el EventSystem de Unity.
        public static Button selected { get; private set; }
        public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void Select()
        {
            selected = this;
        }

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call) => listeners.Add(call);
            public void Invoke() => listeners.ForEach(l => l());
        }
    }

    public class Image : Component
    {
        public Color color = Color.white;
    }

    public class Text : Component
    {
        public Color color = Color.white;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";
        public UnityEngine.Color color = UnityEngine.Color.white;
    }
}
