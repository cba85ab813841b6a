/*
 * Runs a two-player lobby end to end on one machine and prints what player A's copy of player B's
 * avatar holds after each step. It joins two in-process sessions, puts a sample avatar package
 * into Addressables, creates one scene container per session and a lobby scope for B on A's side,
 * then wires B's place by hand and injects it. After that it drives the flow in order: a frame
 * with no avatar data, B's avatar data arriving, synced poses with a tick and a frame, a light
 * colour, and optional data from B's selected system. It ends by disposing and destroying
 * everything.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BeatSaber.AvatarCore;
using Game;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Zenject;

namespace Lobby {
    /// <summary>
    /// The game's part for a two-player lobby on one machine: player A sees player B's avatar.
    /// </summary>
    public static class Program {
        /// <summary>
        /// One constant names the system in the installer, in the data lookup at 75 and 99, and in
        /// the selection at 98, so all three refer to the same system.
        /// </summary>
        private const string kAvatarSystem = "SampleAvatarSystem";

        public static async Task Main() {
            // Two sessions joined in-process, each with its own view of both players.
            var playerA = new ConnectedPlayer { userId = "a", userName = "Alice", isMe = true };
            // Each session's own player has isMe set, and the copies the other side sees do not.
            // The lobby scope is built for playerBOnA, so that player counts as remote.
            var playerB = new ConnectedPlayer { userId = "b", userName = "Bob", isMe = true };
            var playerBOnA = new ConnectedPlayer { userId = "b", userName = "Bob" };
            var playerAOnB = new ConnectedPlayer { userId = "a", userName = "Alice" };
            var sessionA = new LocalMultiplayerSession(playerA);
            var sessionB = new LocalMultiplayerSession(playerB);
            // Joining both ways gives each session a copy of the other's player. Data later set on
            // playerBOnA is therefore seen only on A's side.
            sessionA.Join(sessionB, playerBOnA);
            sessionB.Join(sessionA, playerAOnB);
            // Only A's pose manager tracks B; sceneB gets an empty manager at 39. The returned
            // state is filled at 80 to 82.
            var posesA = new NodePoseSyncStateManager();
            NodePoseSyncState posesOfB = posesA.AddPlayer(playerBOnA);

            // The avatar package: its prefab and its adapter, under the label the installer loads.
            var avatarPrefab = new GameObject();
            avatarPrefab.AddComponent<SampleAvatar>();
            Addressables.Put("SampleAvatar", avatarPrefab);
            // The installer's avatar prefab key matches the key put at 35. Its only supported
            // optional data type, 7, is the type sent at 100. Only the avatar key has an asset put
            // here.
            Addressables.Put("AvatarAdapterInstaller", new SampleAvatarAdapterInstallerSO(kAvatarSystem, true, true, 0, new uint[] { 7 }, "SampleAvatar", "SampleSelectionView", "SampleAvatarEditor"));

            DiContainer sceneA = await GameScopes.CreateSceneAsync(sessionA, posesA);
            DiContainer sceneB = await GameScopes.CreateSceneAsync(sessionB, new NodePoseSyncStateManager());
            DiContainer lobby = GameScopes.CreatePlayerScope<LobbyAvatarInstaller>(sceneA, playerBOnA);
            Console.WriteLine($"Scene A has {sceneA.Resolve<AvatarSystemCollection>().selectableAvatarSystems.Count} avatar system(s); the lobby shows {lobby.Resolve<AvatarDisplayContext>()}");

            // Player B's place in A's lobby, as its prefab would hold it.
            var place = new GameObject();
            place.transform.localPosition = new Vector3(2f, 0.1f, 0f);
            // The place is at (2, 0.1, 0) and the parent is (0, 1, 0) local to it, so with no
            // rotation the parent sits at world (2, 1.1, 0).
            Transform avatarParent = Child(place).transform;
            avatarParent.localPosition = new Vector3(0f, 1f, 0f);
            var avatarController = place.AddComponent<AvatarController>();
            EngineHost.SetSerializedField(avatarController, "_parentingTransform", avatarParent);
            var visualController = place.AddComponent<AvatarVisualController>();
            GameObject shadow = Child(place);
            var shadowController = shadow.AddComponent<AvatarShadowController>();
            var shadowSprite = shadow.AddComponent<SpriteRenderer>();
            EngineHost.SetSerializedField(shadowController, "_spriteRenderer", shadowSprite);
            EngineHost.SetSerializedField(shadowController, "_scale", 1f);
            EngineHost.SetSerializedField(shadowController, "_alpha", 0.6f);
            // With this flag the shadow's floor is the place's own height of 0.1 rather than world
            // 0.
            EngineHost.SetSerializedField(shadowController, "_floorYPosLocal", true);
            var nameText = place.AddComponent<TextMeshProUGUI>();
            EngineHost.SetSerializedField(place.AddComponent<ConnectedPlayerName>(), "_nameText", nameText);
            var poseController = place.AddComponent<MultiplayerAvatarPoseController>();
            GameObject head = Child(place);
            EngineHost.SetSerializedField(poseController, "_headTransform", head.transform);
            EngineHost.SetSerializedField(poseController, "_leftSaberTransform", Child(place).transform);
            EngineHost.SetSerializedField(poseController, "_rightSaberTransform", Child(place).transform);
            GameObject headOffset = Child(place);
            headOffset.AddComponent<AvatarHeadOffset>();
            // InjectGameObject fills the [Inject] fields of every MonoBehaviour on the place and
            // its children, so these bindings must exist first. In the Zenject stub, a required
            // field with nothing bound throws.
            lobby.BindInstance(avatarController);
            lobby.BindInstance(poseController);
            lobby.InjectGameObject(place);

            EngineHost.PlayFrame(place);
            Console.WriteLine($"Frame 1: name label '{nameText.text}', avatar loaded: {avatarController.avatar != null}");

            // B's avatar data, from B's own registry, reaches A through the session.
            playerBOnA.SetAvatarData(await sceneB.Resolve<AvatarSystemCollection>().GetMultiplayerAvatarsData(kAvatarSystem));
            var avatar = (SampleAvatar)avatarController.avatar;
            Console.WriteLine($"Avatar data arrived: avatar of system hash {avatar.visualData.multiplayerAvatarsData[0].avatarTypeIdentifierHash}, under the parent: {avatar.transform.parent == avatarParent}, at {avatar.transform.position}");

            // B's synced poses arrive, the lobby's tickables run, and a frame plays.
            posesOfB.SetState(NodePoseSyncState.NodePose.Head, 100, new Pose(new Vector3(0f, 1.7f, 0f), Quaternion.identity));
            posesOfB.SetState(NodePoseSyncState.NodePose.LeftController, 100, new Pose(new Vector3(-3f, 1.2f, 0.3f), Quaternion.identity));
            posesOfB.SetState(NodePoseSyncState.NodePose.RightController, 100, new Pose(new Vector3(0.3f, 1.2f, 0.3f), Quaternion.identity));
            playerBOnA.offsetSyncTime = 120;
            // Every ITickable the lobby resolves runs once by hand, because no engine loop ticks
            // it here. The poses were set first so the tick can read them.
            foreach (ITickable tickable in lobby.Resolve<List<ITickable>>()) {
                tickable.Tick();
            }
            EngineHost.PlayFrame(place);
            Console.WriteLine($"Pose: avatar head {avatar.pose.headPose.position}, left hand {avatar.pose.leftHandPose.position} (restricted), right hand {avatar.pose.rightHandPose.position}");
            Console.WriteLine($"Head transform {head.transform.localPosition}, head offset {headOffset.transform.localPosition}");
            Console.WriteLine($"Shadow at {shadow.transform.position}, scale {shadow.transform.localScale}, colour {shadowSprite.color}");

            visualController.SetLightColor(new Color(0.2f, 0.4f, 1f, 1f));
            Console.WriteLine($"Light colour: {avatar.lightColor}");

            // B selects its avatar system; its optional data goes out and reaches B's avatar on A.
            sessionA.syncTime = 150;
            var sender = sceneB.Resolve<OptionalAvatarDataSender>();
            sender.SetSelectedAvatarTypeId(kAvatarSystem);
            // SetData on this provider raises its dataDidChangeEvent with the new data.
            var optionalData = (SampleOptionalAvatarDataProvider)sceneB.Resolve<AvatarSystemCollection>().GetMultiplayerAvatarOptionalDataProvider(kAvatarSystem);
            optionalData.SetData(new OptionalAvatarData { dataType = 7, data = new byte[] { 1, 2, 3 }, length = 3 });
            Console.WriteLine($"Optional data: type {avatar.optionalData.dataType}, {avatar.optionalData.length} bytes [{string.Join(", ", avatar.optionalData.data[..avatar.optionalData.length])}], playback delay {avatar.optionalDataPlaybackDelayMs} ms");

            foreach (IDisposable disposable in lobby.Resolve<List<IDisposable>>()) {
                disposable.Dispose();
            }
            sender.Dispose();
            // After Destroy, the engine's equality makes the avatar compare equal to null even
            // though the reference still exists.
            UnityEngine.Object.Destroy(place);
            Console.WriteLine($"Disposed; the avatar is gone: {avatar == null}");
        }

        private static GameObject Child(GameObject parent) {
            var child = new GameObject();
            // Passing false keeps the child's local position at zero under the parent.
            child.transform.SetParent(parent.transform, false);
            return child;
        }
    }
}
