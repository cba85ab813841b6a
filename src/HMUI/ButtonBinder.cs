using System;
using UnityEngine.UI;

namespace HMUI {
    public class ButtonBinder {
        /// <summary>
        /// The action runs on each click of the button.
        /// </summary>
        public void AddBinding(Button button, Action action) {
            button.onClick.AddListener(action);
        }
    }
}
