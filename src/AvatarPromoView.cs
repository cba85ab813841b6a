/*
 * Exposes a serialized RectTransform so other code can position the promo view.
 */
using UnityEngine;

namespace BeatSaber.AvatarCore {
    public class AvatarPromoView : MonoBehaviour {
        [SerializeField]
        private RectTransform _rectTransform;

        public RectTransform rectTransform => _rectTransform;
    }
}
