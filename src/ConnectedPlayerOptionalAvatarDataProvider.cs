/*
 * Gives one remote player's optional avatar data to avatar code by reading it from the shared sync
 * handler. currentData returns the handler's stored per-type dictionary for this player, or null
 * before any data has arrived. The change event is filtered by user id from the handler's event
 * for all players. Dispose unsubscribes from the handler.
 */
using System;
using System.Collections.Generic;

namespace BeatSaber.AvatarCore
{
    public class ConnectedPlayerOptionalAvatarDataProvider : IOptionalAvatarDataProvider, IDisposable
    {
        public Dictionary<uint, OptionalAvatarData> currentData
        {
            get
            {
                // The returned dictionary is the handler's own live instance, so callers see later
                // updates through it, and any change they make reaches the handler's store.
                if (_optionalAvatarDataSyncHandler.TryGetAllLatestOptionalAvatarData(_connectedPlayer, out var data))
                {
                    return data;
                }
                return null;
            }
        }

        public long playbackDelayMs
        {
            // This is the session's sync time minus the player's offset sync time; for example,
            // 10500 minus 10380 gives 120.
            get { return _multiplayerSessionManager.syncTime - _connectedPlayer.offsetSyncTime; }
        }

        public event Action<OptionalAvatarData> dataDidChangeEvent;

        public ConnectedPlayerOptionalAvatarDataProvider(IBeatSaberConnectedPlayer connectedPlayer, IBeatSaberMultiplayerSessionManager multiplayerSessionManager, OptionalAvatarDataSyncHandler optionalAvatarDataSyncHandler)
        {
            _connectedPlayer = connectedPlayer;
            _multiplayerSessionManager = multiplayerSessionManager;
            _optionalAvatarDataSyncHandler = optionalAvatarDataSyncHandler;
            _optionalAvatarDataSyncHandler.didChangeOptionalAvatarDataEvent += HandleOptionalAvatarDataSyncHandlerDidChangeOptionalAvatarDataSync;
        }

        public void Dispose()
        {
            if (_optionalAvatarDataSyncHandler != null)
            {
                _optionalAvatarDataSyncHandler.didChangeOptionalAvatarDataEvent -= HandleOptionalAvatarDataSyncHandlerDidChangeOptionalAvatarDataSync;
            }
        }

        public void SetDisplayContext(AvatarDisplayContext avatarDisplayContext)
        {
        }

        private void HandleOptionalAvatarDataSyncHandlerDidChangeOptionalAvatarDataSync(IBeatSaberConnectedPlayer connectedPlayer, OptionalAvatarData optionalAvatarData)
        {
            // Compares user ids rather than player objects to pick out this player's updates.
            if (connectedPlayer.userId != _connectedPlayer.userId)
            {
                return;
            }
            dataDidChangeEvent?.Invoke(optionalAvatarData);
        }

        private readonly IBeatSaberConnectedPlayer _connectedPlayer;
        private readonly IBeatSaberMultiplayerSessionManager _multiplayerSessionManager;
        private readonly OptionalAvatarDataSyncHandler _optionalAvatarDataSyncHandler;
    }
}
