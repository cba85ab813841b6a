/*
 * Supplies a connected player's avatar visual data and tracks whether it has arrived. The data is
 * always read live from the player. The constructor subscribes to the player's avatar change
 * event, and Dispose must be called to unsubscribe.
 */
using System;

namespace BeatSaber.AvatarCore
{
    public class ConnectedPlayerAvatarVisualDataProvider : IAvatarVisualDataProvider, IDisposable
    {
        public MultiplayerAvatarsData avatarsData
        {
            get { return _connectedPlayer.multiplayerAvatarsData; }
        }
        
        public bool isVisualDataResolved
        {
            get { return _isVisualDataResolved; }
        }

        public event Action<MultiplayerAvatarsData> visualDataDidChangeEvent;

        public ConnectedPlayerAvatarVisualDataProvider(IBeatSaberConnectedPlayer connectedPlayer)
        {
            _connectedPlayer = connectedPlayer;
            // Starts resolved when the player is not connected or already has its avatar;
            // otherwise it stays unresolved until the first avatar change event.
            _isVisualDataResolved = !connectedPlayer.isConnected || connectedPlayer.isAvatarResolved;
            _connectedPlayer.avatarDidChangeEvent += HandleAvatarDidChange;
        }

        public void Dispose()
        {
            _connectedPlayer.avatarDidChangeEvent -= HandleAvatarDidChange;
        }

        private void HandleAvatarDidChange(IBeatSaberConnectedPlayer player)
        {
            _isVisualDataResolved = true;
            visualDataDidChangeEvent?.Invoke(_connectedPlayer.multiplayerAvatarsData);
        }

        private readonly IBeatSaberConnectedPlayer _connectedPlayer;
        private bool _isVisualDataResolved;
    }
}
