using System;
using LiteNetLib.Utils;

/// <summary>
/// The multiplayer session: the local player, the session clock in milliseconds, and packets to and
/// from the connected players. A registered callback gets each received packet, made by its
/// factory, with the player that sent it.
/// </summary>
public interface IBeatSaberMultiplayerSessionManager {
    bool isConnected { get; }
    IBeatSaberConnectedPlayer localPlayer { get; }
    long syncTime { get; }

    void SendUnreliableOnlyToFirstDegreeConnections<T>(T message) where T : INetSerializable;
    void RegisterCallback<T>(NetworkMessageType messageType, Action<T, IBeatSaberConnectedPlayer> callback, Func<T> constructor) where T : INetSerializable;
    void UnregisterCallback<T>(NetworkMessageType messageType) where T : INetSerializable;
}
