/*
 * Describes an avatar system: its selection flags and sort order, the optional data types it
 * supports, and asynchronous creation of the avatar, its editor UI and its selection view. It also
 * covers the system's multiplayer data and deletion of the user's avatar. IAvatarSystemMetadata
 * carries the identifier and a task that reports whether an avatar was created. The container
 * parameters default to null.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Zenject;

namespace BeatSaber.AvatarCore
{
    public interface IAvatarSystem : IAvatarSystemMetadata
    {
        event Action avatarDidChangeEvent;

        bool selectableByUser { get; }
        bool isFallbackSystem { get; }
        int selectionSortOrder { get; }
        IReadOnlyCollection<uint> supportedOptionalAvatarDataTypes { get; }
        
        Task<Avatar> InstantiateAvatar(AvatarDisplayContext avatarDisplayContext, int levelOfDetail, DiContainer container = null);
        Task<AvatarEditorFlowCoordinator> InstantiateAvatarEditorUI(DiContainer container = null);
        Task<AvatarSelectionView> InstantiateAvatarSelectionView(DiContainer container = null);
        Task<MultiplayerAvatarData> GetMultiplayerAvatarsData();
        IOptionalAvatarDataProvider GetMultiplayerAvatarOptionalDataProvider();
        Task<bool> CreateDefaultAvatarIfUserCreatedAvatarDoesNotExist();
        Task<MultiplayerAvatarData> __GetRandomizedMultiplayerAvatarsData();
        void DeleteUserCreatedAvatar();
    }
    
    public interface IAvatarSystemMetadata
    {
        AvatarSystemIdentifier typeIdentifier { get; }
        Task<bool> avatarCreated { get; }
    }
}
