/*
 * Selection card for one avatar system that turns its create, edit and set-as-preferred buttons
 * into events. It switches its widgets between created and uncreated states and between preferred
 * and normal states. Subclasses can extend Start, the state setters and the empty Activate and
 * Deactivate hooks.
 */
using HMUI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace BeatSaber.AvatarCore {
    public class AvatarSelectionView : MonoBehaviour {
        [SerializeField]
        private Button _createButton;
        [SerializeField]
        private Button _editButton;
        [SerializeField]
        private Button _setAsPreferredButton;
        [SerializeField]
        private TextMeshProUGUI _currentlyPreferredText;
        [SerializeField]
        private RectTransform _rectTransform;
        [SerializeField, Space]
        private ImageView _backgroundImageView;
        [SerializeField]
        private Color _preferredColor;
        [SerializeField]
        private Color _normalColor;

        private readonly ButtonBinder _buttonBinder = new ButtonBinder();

        public event System.Action didPressEditButtonEvent;
        public event System.Action didPressCreateButtonEvent;
        public event System.Action didPressPreferredButtonEvent;

        public RectTransform rectTransform => _rectTransform;

        /// <summary>
        /// Bindings are added in Start, so presses before Start raise no events, and subclasses
        /// overriding Start must call the base method to keep them.
        /// </summary>
        protected virtual void Start() {
            _buttonBinder.AddBinding(_createButton, () => {
                didPressCreateButtonEvent?.Invoke();
            });
            _buttonBinder.AddBinding(_editButton, () => {
                didPressEditButtonEvent?.Invoke();
            });
            _buttonBinder.AddBinding(_setAsPreferredButton, () => {
                didPressPreferredButtonEvent?.Invoke();
            });
        }

        public virtual void SetPreferred(bool isPreferred) {
            // A preferred card hides the set-as-preferred button and shows the currently-preferred
            // text instead, and the background switches between the two serialized colors.
            _setAsPreferredButton.gameObject.SetActive(!isPreferred);
            _currentlyPreferredText.gameObject.SetActive(isPreferred);

            _backgroundImageView.color = isPreferred ? _preferredColor : _normalColor;
        }

        public virtual void SetCreated(bool isCreated) {
            _createButton.gameObject.SetActive(!isCreated);
            _editButton.gameObject.SetActive(isCreated);
            // The set-as-preferred button stays non-interactable until the avatar is created.
            _setAsPreferredButton.interactable = isCreated;
        }

        public virtual void Activate() { }

        public virtual void Deactivate() { }
    }
}
