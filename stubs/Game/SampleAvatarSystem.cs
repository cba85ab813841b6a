// Stand-in for an avatar package's system: its avatar, selection card and editor are the prefabs put
// under avatarPrefabKey, selectionViewPrefabKey and avatarEditorPrefabKey.
using System.Collections.Generic;
using System.Threading.Tasks;
using BeatSaber.AvatarCore;
using BGLib.AsyncInitialization;
using UnityEngine.AddressableAssets;
using Zenject;

namespace Game {
    public class SampleAvatarSystem : AvatarSystem {
        private readonly AssetReferenceGameObject _avatarPrefab;
        private readonly AssetReferenceGameObject _selectionViewPrefab;
        private readonly AssetReferenceGameObject _avatarEditorPrefab;
        private readonly SampleOptionalAvatarDataProvider _optionalDataProvider = new SampleOptionalAvatarDataProvider();
        private bool _avatarCreated;

        public SampleAvatarSystem(string typeIdentifier, bool isFallbackSystem, bool selectableByUser, int selectionSortOrder, IReadOnlyCollection<uint> supportedOptionalAvatarDataTypes, string avatarPrefabKey, string selectionViewPrefabKey, string avatarEditorPrefabKey)
            : base(new AvatarSystemIdentifier(typeIdentifier), isFallbackSystem, selectableByUser, selectionSortOrder, supportedOptionalAvatarDataTypes) {
            _avatarPrefab = new AssetReferenceGameObject(avatarPrefabKey);
            _selectionViewPrefab = new AssetReferenceGameObject(selectionViewPrefabKey);
            _avatarEditorPrefab = new AssetReferenceGameObject(avatarEditorPrefabKey);
        }

        public override Task<bool> avatarCreated => Task.FromResult(_avatarCreated);

        public override Task<Avatar> InstantiateAvatar(AvatarDisplayContext avatarDisplayContext, int levelOfDetail, DiContainer container = null) {
            return AddressablesLoader.InstantiateFromAddressableToContainer<SampleAvatar, Avatar>(_avatarPrefab, container);
        }

        public override Task<AvatarEditorFlowCoordinator> InstantiateAvatarEditorUI(DiContainer container = null) {
            return AddressablesLoader.InstantiateFromAddressableToContainer<SampleAvatarEditorFlowCoordinator, AvatarEditorFlowCoordinator>(_avatarEditorPrefab, container);
        }

        public override Task<AvatarSelectionView> InstantiateAvatarSelectionView(DiContainer container = null) {
            return AddressablesLoader.InstantiateFromAddressableToContainer<AvatarSelectionView, AvatarSelectionView>(_selectionViewPrefab, container);
        }

        public override Task<MultiplayerAvatarData> GetMultiplayerAvatarsData() {
            return Task.FromResult(new MultiplayerAvatarData(typeIdentifier.hash));
        }

        public override IOptionalAvatarDataProvider GetMultiplayerAvatarOptionalDataProvider() {
            return _optionalDataProvider;
        }

        /// <summary>
        /// Creates the default avatar when there is none, which changes the avatar.
        /// </summary>
        public override Task<bool> CreateDefaultAvatarIfUserCreatedAvatarDoesNotExist() {
            if (_avatarCreated) {
                return Task.FromResult(false);
            }
            _avatarCreated = true;
            RaiseAvatarDidChangeEvent();
            return Task.FromResult(true);
        }

        public override Task<MultiplayerAvatarData> __GetRandomizedMultiplayerAvatarsData() {
            return GetMultiplayerAvatarsData();
        }

        public override void DeleteUserCreatedAvatar() {
            _avatarCreated = false;
        }
    }
}
