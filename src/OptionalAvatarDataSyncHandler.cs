/*
 * Sends and receives optional avatar data packets and keeps the latest data per player and per
 * data type. The constructor registers the packet callback with the session, using the packet pool
 * to create incoming packets, and Dispose unregisters it. Local sends and incoming packets both
 * store their bytes through the same helper, then raise didChangeOptionalAvatarDataEvent with the
 * player and the stored entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BeatSaber.AvatarCore
{
    public class OptionalAvatarDataSyncHandler : IDisposable
    {
        public event Action<IBeatSaberConnectedPlayer, OptionalAvatarData> didChangeOptionalAvatarDataEvent;

        public OptionalAvatarDataSyncHandler(IBeatSaberMultiplayerSessionManager multiplayerSessionManager)
        {
            this._multiplayerSessionManager = multiplayerSessionManager;
            this._latestOptionalAvatarDataDictionary = new Dictionary<IBeatSaberConnectedPlayer, Dictionary<uint, OptionalAvatarData>>();
            this._multiplayerSessionManager.RegisterCallback<OptionalAvatarDataPacket>(NetworkMessageType.OptionalAvatarDataPacket, HandleOptionalAvatarDataPacket, OptionalAvatarDataPacket.pool.Obtain);
        }

        public void Dispose()
        {
            this._multiplayerSessionManager.UnregisterCallback<OptionalAvatarDataPacket>(NetworkMessageType.OptionalAvatarDataPacket);
        }

        public void SendOptionalAvatarData(OptionalAvatarData data)
        {
            if (!this._multiplayerSessionManager.isConnected) {
                return;
            }
            // Empty data is neither stored nor sent; when the session is disconnected, everything
            // is skipped, including the local store.
            if (data.length <= 0) {
                return;
            }
            var packet = OptionalAvatarDataPacket.pool.Obtain().Init(data);
            var localPlayer = this._multiplayerSessionManager.localPlayer;
            // The local player's own data is stored too, so it can be read back in the same way as
            // a remote player's.
            var updatedData = HandleOptionalAvatarDataChanged(data.dataType, packet.data, localPlayer);
            this._multiplayerSessionManager.SendUnreliableOnlyToFirstDegreeConnections(packet);
            didChangeOptionalAvatarDataEvent?.Invoke(localPlayer, updatedData);
        }
        public bool TryGetAllLatestOptionalAvatarData(IBeatSaberConnectedPlayer connectedPlayer, out Dictionary<uint, OptionalAvatarData> data)
        {
            return _latestOptionalAvatarDataDictionary.TryGetValue(connectedPlayer, out data);
        }
        private void HandleOptionalAvatarDataPacket(OptionalAvatarDataPacket packet, IBeatSaberConnectedPlayer connectedPlayer)
        {
            var data = HandleOptionalAvatarDataChanged(packet.dataType, packet.data, connectedPlayer);
            // Release clears the packet's bytes, so it must come after they have been copied into
            // the store.
            packet.Release();
            didChangeOptionalAvatarDataEvent?.Invoke(connectedPlayer, data);
        }
        
        private OptionalAvatarData HandleOptionalAvatarDataChanged(uint dataType, ByteArrayNetSerializable data, IBeatSaberConnectedPlayer connectedPlayer)
        {
            if (!_latestOptionalAvatarDataDictionary.TryGetValue(connectedPlayer, out var optionalAvatarDataDictionary))
            {
                optionalAvatarDataDictionary = new Dictionary<uint, OptionalAvatarData>();
                _latestOptionalAvatarDataDictionary[connectedPlayer] = optionalAvatarDataDictionary;
            }
            if (!optionalAvatarDataDictionary.TryGetValue(dataType, out var optionalAvatarData))
            {
                // A 2048-byte buffer is allocated once per player and type, then reused for every
                // later update.
                optionalAvatarData = new OptionalAvatarData()
                {
                    dataType = dataType,
                    data = new byte[OptionalAvatarData.kMaxDataSize],
                    length = 0,
                };
                optionalAvatarDataDictionary[optionalAvatarData.dataType] = optionalAvatarData;
            }
            // Example: a 3000-byte payload exceeds 2048, so a warning is logged and the entry's
            // length becomes 0, which leaves the old bytes unused.
            if (data.length <= optionalAvatarData.data.Length)
            {
                data.CopyTo(optionalAvatarData.data);
                optionalAvatarData.length = data.length;
            }
            else
            {
                Debug.LogWarning($"Exceeding max supported data size for OptionalAvatarData (size:{data.length}, max:{optionalAvatarData.data.Length})");
                optionalAvatarData.length = 0;
            }
            // OptionalAvatarData is a struct, so the changed length takes effect only once this
            // copy is written back. The buffer itself is shared between the stored and returned
            // values, so later updates rewrite bytes that earlier listeners received.
            optionalAvatarDataDictionary[optionalAvatarData.dataType] = optionalAvatarData;
            return optionalAvatarData;
        }

        private readonly Dictionary<IBeatSaberConnectedPlayer, Dictionary<uint, OptionalAvatarData>> _latestOptionalAvatarDataDictionary;
        private readonly IBeatSaberMultiplayerSessionManager _multiplayerSessionManager;
    }
}
