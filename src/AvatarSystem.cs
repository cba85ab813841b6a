/*
 * Base class for an avatar system. It stores the identifier, fallback flag, selectability, sort
 * order and supported optional data types passed to the constructor as read-only metadata. Avatar
 * creation, editor UI, selection view and multiplayer data are left to subclasses through abstract
 * asynchronous methods. Subclasses call RaiseAvatarDidChangeEvent to notify listeners such as
 * AvatarSystemCollection, which re-raises the event.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Zenject;

namespace BeatSaber.AvatarCore {
    public abstract class AvatarSystem : IAvatarSystem, IAvatarSystemMetadata {
        public event Action avatarDidChangeEvent;

        private readonly AvatarSystemIdentifier _typeIdentifier;
        public AvatarSystemIdentifier typeIdentifier => _typeIdentifier;
        /// <summary>
        /// AvatarSystemCollection.anyAvatarCreated gathers this task from every registered system.
        /// </summary>
        public abstract Task<bool> avatarCreated { get; }
        public bool selectableByUser { get => _selectableByUser; }

        private readonly IReadOnlyCollection<uint> _supportedOptionalAvatarDataTypes;
        public IReadOnlyCollection<uint> supportedOptionalAvatarDataTypes { get => _supportedOptionalAvatarDataTypes; }

        private readonly bool _isFallbackSystem;
        public bool isFallbackSystem { get => _isFallbackSystem; }

        private readonly int _selectionSortOrder;
        public int selectionSortOrder { get => _selectionSortOrder; }

        private readonly bool _selectableByUser;

        /// <summary>
        /// AvatarController calls this with level of detail 0 and its own container, then parents
        /// the resulting avatar and wires it to the data providers.
        /// </summary>
        public abstract Task<Avatar> InstantiateAvatar(AvatarDisplayContext avatarDisplayContext, int levelOfDetail, DiContainer container = null);

        public abstract Task<AvatarEditorFlowCoordinator> InstantiateAvatarEditorUI(DiContainer container = null);
        public abstract Task<AvatarSelectionView> InstantiateAvatarSelectionView(DiContainer container = null);
        public abstract Task<MultiplayerAvatarData> GetMultiplayerAvatarsData();
        public abstract IOptionalAvatarDataProvider GetMultiplayerAvatarOptionalDataProvider();
        public abstract Task<bool> CreateDefaultAvatarIfUserCreatedAvatarDoesNotExist();

        /// <summary>
        /// Returns <c>MultiplayerAvatarData</c> constructed using randomly generated avatar properties.
        /// </summary>
        public abstract Task<MultiplayerAvatarData> __GetRandomizedMultiplayerAvatarsData();
        
        /// <summary>
        /// The supported optional data type collection is kept by reference, not copied, and is
        /// merged into the collection-wide set during registration.
        /// </summary>
        protected AvatarSystem(AvatarSystemIdentifier identifier, bool isFallbackSystem, bool selectableByUser, int selectionSortOrder, IReadOnlyCollection<uint> supportedOptionalAvatarDataTypes) {
            _typeIdentifier = identifier;
            _isFallbackSystem = isFallbackSystem;
            _selectionSortOrder = selectionSortOrder;
            _selectableByUser = selectableByUser;
            _supportedOptionalAvatarDataTypes = supportedOptionalAvatarDataTypes;
        }

        public abstract void DeleteUserCreatedAvatar();

        protected void RaiseAvatarDidChangeEvent() {
            avatarDidChangeEvent?.Invoke();
        }
    }
}
