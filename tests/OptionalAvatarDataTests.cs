/*
 * Covers optional avatar data from end to end: a value set on player B's provider travels through
 * B's sender and the sync handlers to A's avatar of B, with a playback delay from the sync times.
 * It also checks the handler's guards for no connection, empty and oversized data, that the sender
 * ignores a repeated selection and passes on the display context, how OptionalAvatarData compares,
 * the bounds the packet enforces on read, and the colour read and write extensions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using BeatSaber.AvatarCore;
using Game;
using LiteNetLib.Utils;
using UnityEngine;
using Xunit;
using Zenject;

namespace AvatarCore.Tests {
    public class OptionalAvatarDataTests {
        [Fact]
        public async Task TheLocalSystemsDataReachesTheOtherPlayersAvatarWithItsPlaybackDelay() {
            Lobby lobby = await Lobby.Create(new TrackedSystem("a"));
            lobby.Start();
            lobby.Show("a");
            // With A's sync time 500 and B's offset 380, the avatar is expected to get a playback
            // delay of 500 - 380 = 120 ms.
            lobby.sessionA.syncTime = 500;
            lobby.playerBOnA.offsetSyncTime = 380;
            DiContainer sceneB = await lobby.SceneB();
            // Selecting "a" on B's sender makes system "a"'s provider the source of the data B
            // sends.
            sceneB.Resolve<OptionalAvatarDataSender>().SetSelectedAvatarTypeId("a");

            ((SampleOptionalAvatarDataProvider)sceneB.Resolve<AvatarSystemCollection>().GetMultiplayerAvatarOptionalDataProvider("a")).SetData(Host.Data(7, 1, 2, 3));
            // Data that A's own handler sends, type 8, does not replace what A's avatar of B
            // shows; it keeps B's type 7 bytes.
            lobby.scope.Resolve<OptionalAvatarDataSyncHandler>().SendOptionalAvatarData(Host.Data(8, 4));

            Assert.Equal(Host.Data(7, 1, 2, 3), lobby.avatar.optionalData);
            Assert.Equal(120, lobby.avatar.optionalDataPlaybackDelayMs);
        }

        [Fact]
        public void NothingIsSentWhileNotConnectedOrForEmptyDataAndOversizedDataIsStoredEmpty() {
            var remote = new ConnectedPlayer { userId = "b" };
            LocalMultiplayerSession sessionA = new LocalMultiplayerSession(new ConnectedPlayer()), sessionB = new LocalMultiplayerSession(new ConnectedPlayer());
            var handlerA = new OptionalAvatarDataSyncHandler(sessionA);
            var handlerB = new OptionalAvatarDataSyncHandler(sessionB);
            var received = new List<int>();
            handlerA.didChangeOptionalAvatarDataEvent += (player, data) => received.Add(data.length);
            handlerB.didChangeOptionalAvatarDataEvent += (player, data) => received.Add(data.length);

            // Sent before the sessions are joined, so nothing arrives and no event is raised.
            handlerB.SendOptionalAvatarData(Host.Data(7, 1));
            sessionA.Join(sessionB, remote);
            sessionB.Join(sessionA, new ConnectedPlayer());
            // Length 0 counts as empty although the array holds four bytes, so this send is
            // dropped too.
            handlerB.SendOptionalAvatarData(new OptionalAvatarData { dataType = 7, data = new byte[4], length = 0 });
            // One byte over kMaxDataSize is logged, yet the data is still sent as an empty record
            // of type 7.
            string log = Host.Log(() => handlerB.SendOptionalAvatarData(Host.Data(7, new byte[OptionalAvatarData.kMaxDataSize + 1])));

            // Both events, each with length 0, come from the oversized send; the two earlier sends
            // raised nothing.
            Assert.Equal(new[] { 0, 0 }, received);
            Assert.Contains("Exceeding max supported data size", log);
            // A keeps the latest record per data type for the remote player; type 7 holds the
            // emptied one.
            Assert.True(handlerA.TryGetAllLatestOptionalAvatarData(remote, out Dictionary<uint, OptionalAvatarData> stored));
            Assert.Equal(0, stored[7].length);
        }

        [Fact]
        public async Task SelectingTheSameTypeAgainSendsNothingAndTheDisplayContextReachesTheProvider() {
            Lobby lobby = await Lobby.Create();
            DiContainer sceneB = await lobby.SceneB();
            var sender = sceneB.Resolve<OptionalAvatarDataSender>();
            var provider = (SampleOptionalAvatarDataProvider)sceneB.Resolve<AvatarSystemCollection>().GetMultiplayerAvatarOptionalDataProvider("a");
            provider.SetData(Host.Data(7, 1));
            int sent = 0;
            sceneB.Resolve<OptionalAvatarDataSyncHandler>().didChangeOptionalAvatarDataEvent += (player, data) => sent++;

            // The context is set before any type is selected and still reaches the provider, and a
            // later change is passed on too.
            sender.SetCurrentLocalAvatarDisplayContext(AvatarDisplayContext.MultiplayerGameplay);
            sender.SetSelectedAvatarTypeId("a");
            // The repeated selection of "a" sends nothing, so the single send comes from the first
            // selection.
            sender.SetSelectedAvatarTypeId("a");

            Assert.Equal(1, sent);
            Assert.Equal(AvatarDisplayContext.MultiplayerGameplay, provider.displayContext);
            sender.SetCurrentLocalAvatarDisplayContext(AvatarDisplayContext.MultiplayerResults);
            Assert.Equal(AvatarDisplayContext.MultiplayerResults, provider.displayContext);
        }

        [Fact]
        public void DataIsEqualByTypeAndUsedBytes() {
            // Equality compares the type and only the first length bytes, so the 9 beyond length 2
            // is ignored.
            Assert.Equal(Host.Data(7, 1, 2), new OptionalAvatarData { dataType = 7, data = new byte[] { 1, 2, 9 }, length = 2 });
            // With no arrays, records of the same type are equal even though their lengths differ.
            Assert.Equal(new OptionalAvatarData { dataType = 7, length = 1 }, new OptionalAvatarData { dataType = 7, length = 2 });
            Assert.NotEqual(Host.Data(7, 1), Host.Data(8, 1));
            Assert.NotEqual(Host.Data(7, 1), Host.Data(7, 2));
            Assert.NotEqual(Host.Data(7, 1), Host.Data(7, 1, 2));
            // An empty array and no array at all are not equal.
            Assert.NotEqual(Host.Data(7), new OptionalAvatarData { dataType = 7 });
        }

        [Fact]
        public void ThePacketKeepsItsBytesWithinItsBounds() {
            var writer = new NetDataWriter();
            // Only the first 2 of the 3 bytes are serialized, so the read packet holds 5 and 6.
            new OptionalAvatarDataPacket().Init(7, new byte[] { 5, 6, 9 }, 2).Serialize(writer);
            var packet = new OptionalAvatarDataPacket();
            packet.Deserialize(new NetDataReader(writer.CopyData()));
            var bytes = new byte[2];
            packet.data.CopyTo(bytes);
            Assert.Equal(7u, packet.dataType);
            Assert.Equal(new byte[] { 5, 6 }, bytes);

            // The header is written as Deserialize reads it, the type and then the length as an
            // int; both -1 and ushort.MaxValue / 2 + 1, which is 32768, are rejected with a
            // FormatException.
            foreach (int length in new[] { -1, ushort.MaxValue / 2 + 1 }) {
                writer.Reset();
                writer.Put(7u);
                writer.Put(length);
                var exception = Assert.Throws<FormatException>(() => packet.Deserialize(new NetDataReader(writer.CopyData())));
                Assert.Contains("Optional avatar data", exception.Message);
            }
        }

        [Fact]
        public void AColourIsWrittenAndReadBack() {
            var stream = new MemoryStream();
            var color = new Color(0.1f, 0.2f, 0.3f, 0.4f);
            // Write and ReadColor are extension methods on BinaryWriter and BinaryReader; the
            // stream is rewound before reading.
            new BinaryWriter(stream).Write(color);
            stream.Position = 0;
            Assert.Equal(color, new BinaryReader(stream).ReadColor());
        }
    }
}
