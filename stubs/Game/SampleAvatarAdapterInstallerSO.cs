// Stand-in for an avatar package's adapter: binds one SampleAvatarSystem into the scene's container.
using BeatSaber.AvatarCore;
using Zenject;

namespace Game {
    public class SampleAvatarAdapterInstallerSO : AbstractAdapterInstallerSO {
        private readonly string _typeIdentifier;
        private readonly bool _isFallbackSystem;
        private readonly bool _selectableByUser;
        private readonly int _selectionSortOrder;
        private readonly uint[] _supportedOptionalAvatarDataTypes;
        private readonly string _avatarPrefabKey;
        private readonly string _selectionViewPrefabKey;
        private readonly string _avatarEditorPrefabKey;

        public SampleAvatarAdapterInstallerSO(string typeIdentifier, bool isFallbackSystem, bool selectableByUser, int selectionSortOrder, uint[] supportedOptionalAvatarDataTypes, string avatarPrefabKey, string selectionViewPrefabKey, string avatarEditorPrefabKey) {
            _typeIdentifier = typeIdentifier;
            _isFallbackSystem = isFallbackSystem;
            _selectableByUser = selectableByUser;
            _selectionSortOrder = selectionSortOrder;
            _supportedOptionalAvatarDataTypes = supportedOptionalAvatarDataTypes;
            _avatarPrefabKey = avatarPrefabKey;
            _selectionViewPrefabKey = selectionViewPrefabKey;
            _avatarEditorPrefabKey = avatarEditorPrefabKey;
        }

        public override void InstallBindings(DiContainer container) {
            container.BindInstance<IAvatarSystem>(new SampleAvatarSystem(_typeIdentifier, _isFallbackSystem, _selectableByUser, _selectionSortOrder, _supportedOptionalAvatarDataTypes, _avatarPrefabKey, _selectionViewPrefabKey, _avatarEditorPrefabKey));
        }
    }
}
