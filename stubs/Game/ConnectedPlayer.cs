// Stand-in for the game's connected player: settable fields, and the avatar data arriving from the server.
using System;

namespace Game {
    public class ConnectedPlayer : IBeatSaberConnectedPlayer {
        public event Action<IBeatSaberConnectedPlayer> avatarDidChangeEvent;

        public string userId { get; set; }
        public string userName { get; set; }
        public bool isMe { get; set; }
        public bool isConnected { get; set; } = true;
        public long offsetSyncTime { get; set; }
        public bool isAvatarResolved { get; private set; }
        public MultiplayerAvatarsData multiplayerAvatarsData { get; private set; }

        /// <summary>
        /// Sets the player's avatar data, marks it resolved and raises avatarDidChangeEvent.
        /// </summary>
        public void SetAvatarData(MultiplayerAvatarsData multiplayerAvatarsData) {
            this.multiplayerAvatarsData = multiplayerAvatarsData;
            isAvatarResolved = true;
            avatarDidChangeEvent?.Invoke(this);
        }
    }
}
