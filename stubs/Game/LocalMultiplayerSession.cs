// Stand-in for the game's multiplayer session and its server: sessions on one machine joined
// in-process. Packets are written and read with LiteNetLib's NetDataWriter and NetDataReader.
using System;
using System.Collections.Generic;
using System.Linq;
using LiteNetLib.Utils;

namespace Game {
    public class LocalMultiplayerSession : IBeatSaberMultiplayerSessionManager {
        private readonly Dictionary<LocalMultiplayerSession, IBeatSaberConnectedPlayer> _peers = new Dictionary<LocalMultiplayerSession, IBeatSaberConnectedPlayer>();
        private readonly Dictionary<NetworkMessageType, Registration> _registrations = new Dictionary<NetworkMessageType, Registration>();

        public LocalMultiplayerSession(IBeatSaberConnectedPlayer localPlayer) {
            this.localPlayer = localPlayer;
        }

        public bool isConnected => _peers.Count > 0;
        public IBeatSaberConnectedPlayer localPlayer { get; }
        public long syncTime { get; set; }

        /// <summary>
        /// Packets from the peer reach this session's callbacks with peerPlayer, the player that
        /// stands for the peer here.
        /// </summary>
        public void Join(LocalMultiplayerSession peer, IBeatSaberConnectedPlayer peerPlayer) {
            _peers[peer] = peerPlayer;
        }

        /// <summary>
        /// Writes the message type and the message, hands the bytes to every joined session and
        /// releases a pooled message.
        /// </summary>
        public void SendUnreliableOnlyToFirstDegreeConnections<T>(T message) where T : INetSerializable {
            var writer = new NetDataWriter();
            writer.Put((byte)_registrations.First(registration => registration.Value.packetType == typeof(T)).Key);
            message.Serialize(writer);
            (message as IPoolablePacket)?.Release();
            byte[] bytes = writer.CopyData();
            foreach (LocalMultiplayerSession peer in _peers.Keys) {
                peer.Receive(bytes, this);
            }
        }

        public void RegisterCallback<T>(NetworkMessageType messageType, Action<T, IBeatSaberConnectedPlayer> callback, Func<T> constructor) where T : INetSerializable {
            _registrations[messageType] = new Registration(typeof(T), () => constructor(), (packet, player) => callback((T)packet, player));
        }

        public void UnregisterCallback<T>(NetworkMessageType messageType) where T : INetSerializable {
            _registrations.Remove(messageType);
        }

        private void Receive(byte[] bytes, LocalMultiplayerSession sender) {
            var reader = new NetDataReader(bytes);
            if (!_registrations.TryGetValue((NetworkMessageType)reader.GetByte(), out Registration registration)) {
                return;
            }
            INetSerializable packet = registration.constructor();
            packet.Deserialize(reader);
            registration.callback(packet, _peers[sender]);
        }

        private class Registration {
            public readonly Type packetType;
            public readonly Func<INetSerializable> constructor;
            public readonly Action<INetSerializable, IBeatSaberConnectedPlayer> callback;

            public Registration(Type packetType, Func<INetSerializable> constructor, Action<INetSerializable, IBeatSaberConnectedPlayer> callback) {
                this.packetType = packetType;
                this.constructor = constructor;
                this.callback = callback;
            }
        }
    }
}
