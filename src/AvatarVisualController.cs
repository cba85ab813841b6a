using UnityEngine;
using Zenject;

namespace BeatSaber.AvatarCore {
    /// <summary>
    /// Functionality to forward data to drive visuals of the avatar
    /// </summary>
    public class AvatarVisualController : MonoBehaviour {
        [Inject]
        private AvatarController _avatarController = null;

        public void SetLightColor(Color color) {
            // With no controller set, colour requests are ignored.
            if (_avatarController == null) {
                return;
            }
            
            // Stops any earlier wait, so only the latest colour is applied once the avatar loads.
            StopAllCoroutines();
            if (_avatarController.avatar != null) {
                _avatarController.avatar.SetLightColor(color);
            }
            else {
                StartCoroutine(WaitForAvatarLoadAndSetLightColor(color));
            }
        }

        /// <summary>
        /// Polls once per frame. If no avatar ever loads, it runs until this object is destroyed or
        /// deactivated.
        /// </summary>
        private System.Collections.IEnumerator WaitForAvatarLoadAndSetLightColor(Color color) {
            // Forever, until the task loading the avatar has completed, if it takes longer than a few frames, there will probably be a problem.
            while (_avatarController.avatar == null) {
                yield return null;
            }

            _avatarController.avatar.SetLightColor(color);
        }

        // Fake Zenject handling, just set field directly
        public void __SetAvatarController(AvatarController avatarController) {
            _avatarController = avatarController;
        }
    }
}
