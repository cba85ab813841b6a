/*
 * Moves this transform to follow the head position reported by the injected pose controller,
 * shifted by a fixed offset.
 */
using UnityEngine;
using Zenject;

namespace BeatSaber.AvatarCore {
    public class AvatarHeadOffset : MonoBehaviour {

        [SerializeField]
        private Vector3 _positionOffset = new Vector3(0f, 0.5f, 0f);

        [Inject]
        private readonly MultiplayerAvatarPoseController _avatarPoseController = null;

        protected void Start() {
            _avatarPoseController.didUpdatePoseEvent += HandleMultiplayerAvatarPoseControllerDidUpdatePose;
        }

        protected void OnDestroy() {
            if (_avatarPoseController != null) {
                _avatarPoseController.didUpdatePoseEvent -= HandleMultiplayerAvatarPoseControllerDidUpdatePose;
            }
        }

        private void HandleMultiplayerAvatarPoseControllerDidUpdatePose(Vector3 headLocalPosition) {
            // With the default offset, a head at local (0, 1.6, 0) places this object at (0, 2.1,
            // 0).
            transform.localPosition = headLocalPosition + _positionOffset;
        }
    }
}
