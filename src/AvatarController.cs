/*
 * Loads the avatar that matches the current visual data, parents it under a serialized transform
 * and connects it to the injected pose, visual and optional data providers. Loading starts in
 * Start and again on every visual data change. LoadAndDisplayAvatar lets only one load run at a
 * time, and skips loading when the resolved avatar system hash equals the displayed one. When a
 * load finishes, the new avatar replaces the old one, and a fresh load starts if the visual data
 * changed in the meantime.
 */
using System.Threading.Tasks;
using UnityEngine;
using Zenject;

namespace BeatSaber.AvatarCore {
    public class AvatarController : MonoBehaviour {
        [SerializeField]
        private Transform _parentingTransform;

        [Inject]
        private readonly DiContainer _container = null;
        [Inject]
        private readonly AvatarSystemCollection _avatarSystemCollection = null;
        [Inject]
        private readonly AvatarDisplayContext _avatarDisplayContext = default;
        [Inject]
        private readonly IAvatarVisualDataProvider _visualDataProvider = null;
        [Inject]
        private readonly IAvatarPoseDataProvider _poseDataProvider = null;
        [Inject]
        private readonly IOptionalAvatarDataProvider _optionalDataProvider = null;

        private Avatar _avatar;
        private Task<Avatar> _avatarLoadingTask;
        /// <summary>
        /// Hash that was requested for the displayed avatar. It may be 0 or unregistered when a
        /// fallback system produced the avatar, and it is compared against ResolveAvatarSystemHash
        /// to detect changes.
        /// </summary>
        private uint _loadedAvatarSystemHash;

        public Avatar avatar => _avatar;

        protected void Start() {
            _visualDataProvider.visualDataDidChangeEvent += HandleVisualDataDidChange;

            LoadAndDisplayAvatar();
        }

        protected void OnDestroy() {
            if (_visualDataProvider != null) {
                _visualDataProvider.visualDataDidChangeEvent -= HandleVisualDataDidChange;
            }
        }

        private async void LoadAndDisplayAvatar() {
            // Change events that arrive during a load are dropped here; the hash check after
            // DisplayAvatar picks them up once the load ends.
            if (_avatarLoadingTask != null && !_avatarLoadingTask.IsCompleted) {
                return;
            }

            if (!_visualDataProvider.isVisualDataResolved) {
                return;
            }

            uint avatarSystemHash = ResolveAvatarSystemHash();

            if (_avatar != null && avatarSystemHash == _loadedAvatarSystemHash) {
                return;
            }

            // Requests level of detail 0 and passes this controller's container along to the
            // avatar system.
            Task<Avatar> newAvatarTask = _avatarSystemCollection.GetAvatarSystem(avatarSystemHash)?.InstantiateAvatar(_avatarDisplayContext, 0, _container);
            if (newAvatarTask == null) {
                // avatarSystemCollection will never return null unless it has no fallback avatar system set
                Debug.LogWarning("Requested avatar was null, this should not happen in build of the game or in a full version, if this happens, it's a serious error, the game will run but no avatar will be displayed. But when running lightweight dev version without any avatar systems installed, this warning is expected.");
                return;
            }
            _avatarLoadingTask = newAvatarTask;

            Avatar newAvatar;
            try {
                newAvatar = await newAvatarTask;
            }
            catch (System.Exception e) {
                Debug.LogException(e);
                // Something very wrong happened, presumably there is a problem in the avatar prefab, it should be logged already so do nothing
                return;
            }

            // Unity's overloaded equality reports a destroyed controller as null, so an avatar
            // that finishes loading after this object was destroyed is destroyed instead of
            // displayed.
            if (this == null) {
                Destroy(newAvatar.gameObject);
                return;
            }
            
            DisplayAvatar(newAvatar, avatarSystemHash);
            
            // Scene visual data changed while loading previous avatar, load the latest avatar
            if (ResolveAvatarSystemHash() != _loadedAvatarSystemHash) {
                LoadAndDisplayAvatar();
            }
        }

        private void DisplayAvatar(Avatar avatar, uint avatarSystemHash) {
            if (_avatar != null) {
                Destroy(_avatar.gameObject);
            }
            _avatar = avatar;
            _loadedAvatarSystemHash = avatarSystemHash;

            Transform avatarTransform = avatar.transform;
            // worldPositionStays false plus a zeroed local position and rotation places the avatar
            // exactly on the parenting transform.
            avatarTransform.SetParent(_parentingTransform, false);
            avatarTransform.localPosition = Vector3.zero;
            avatarTransform.localRotation = Quaternion.identity;

            // Each setter pushes its provider's current data immediately, so the avatar is updated
            // as soon as it is attached.
            avatar.SetVisualDataProvider(_visualDataProvider);
            avatar.SetPoseDataProvider(_poseDataProvider);
            avatar.SetOptionalDataProvider(_optionalDataProvider);
        }

        /// <summary>
        /// Returns the hash of the first avatar entry whose system is registered, ignoring the
        /// fallback system, or 0 when there are no avatars or none match. For example, entries
        /// hashed [X, Y] with only Y registered give Y.
        /// </summary>
        private uint ResolveAvatarSystemHash() {
            MultiplayerAvatarsData visualData = _visualDataProvider.avatarsData;

            if (!visualData.hasAvatars) {
                return 0;
            }

            foreach (MultiplayerAvatarData avatarMetadata in visualData.multiplayerAvatarsData) {
                if (_avatarSystemCollection.HasAvatarSystem(avatarMetadata.avatarTypeIdentifierHash)) {
                    return avatarMetadata.avatarTypeIdentifierHash;
                }
            }

            return 0;
        }
        
        private void HandleVisualDataDidChange(MultiplayerAvatarsData visualData) {
            LoadAndDisplayAvatar();
        }
    }
}
