/*
 * Each frame places a shadow sprite on the floor below the avatar's body center, or below its own
 * position when no avatar is loaded. The sprite grows and fades with the height above the floor.
 */
using UnityEngine;
using Zenject;

namespace BeatSaber.AvatarCore {
    public class AvatarShadowController : MonoBehaviour {
        [SerializeField]
        private SpriteRenderer _spriteRenderer;

        [SerializeField]
        private float _scale;

        [SerializeField, Space]
        private float _alpha;

        [SerializeField, Space]
        private float _floorYPos;
        [SerializeField]
        private bool _floorYPosLocal;

        [SerializeField, Space]
        private float _distanceScale = 1f;

        [Inject]
        private readonly AvatarController _avatarController = null;
        
        private Transform _transform;

        
        protected void Start() {
            _transform = transform;   
        }

        protected void Update() {
            if (_avatarController.avatar != null) {
                FollowPosition(_avatarController.avatar.bodyCenterWorldPosition);
            }
            else {
                FollowPosition(_transform.position);
            }
        }

        private void FollowPosition(Vector3 followPosition) {
            // With _floorYPosLocal set, _floorYPos is an offset from the parent's world height
            // rather than an absolute world height.
            float floorY = _floorYPosLocal ? _floorYPos + transform.parent.position.y : _floorYPos;
            float verticalDistance = Mathf.Abs(followPosition.y - floorY) * _distanceScale;
            // Example: _scale 1, _alpha 0.6, _distanceScale 1 and a body 0.5 above the floor give
            // scale 1.5 and alpha 0.4.
            float scale = _scale * (verticalDistance + 1);
            float alpha = _alpha / (verticalDistance + 1);

            _spriteRenderer.color = _spriteRenderer.color.ColorWithAlpha(alpha);

            followPosition.y = floorY;
            _transform.position = followPosition;
            _transform.localScale = new Vector3(scale, scale, 1);
        }
    }
}
