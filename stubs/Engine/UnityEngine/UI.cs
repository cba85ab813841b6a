// Stand-in for Unity's UI and TextMeshPro: a plain replacement with only the members this project calls.
using System;
using UnityEngine;

namespace UnityEngine.UI {
    public class Button : Behaviour {
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public bool interactable { get; set; } = true;

        public class ButtonClickedEvent {
            private Action _listeners;

            public void AddListener(Action listener) {
                _listeners += listener;
            }

            public void Invoke() {
                _listeners?.Invoke();
            }
        }
    }

    public class Image : Behaviour {
        public Color color { get; set; }
    }
}

namespace TMPro {
    public class TextMeshProUGUI : Behaviour {
        public string text { get; set; }
    }
}
