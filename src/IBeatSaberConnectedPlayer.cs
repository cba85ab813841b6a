using System;

/// <summary>
/// A player in the multiplayer session. Times are session milliseconds.
/// </summary>
public interface IBeatSaberConnectedPlayer : IConnectedPlayer {
    string userId { get; }
    string userName { get; }
    long offsetSyncTime { get; }
    bool isConnected { get; }
    bool isAvatarResolved { get; }
    MultiplayerAvatarsData multiplayerAvatarsData { get; }

    event Action<IBeatSaberConnectedPlayer> avatarDidChangeEvent;
}
