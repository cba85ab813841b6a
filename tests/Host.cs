/*
 * Shared fixtures for the tests: Host builds scenes and adapters, adds child objects and
 * components with serialized fields, makes optional data values and captures console output; Lobby
 * joins two local sessions so that player B appears in player A's lobby with an AvatarController;
 * TrackedSystem counts avatar loads and can hold them back. The static constructor registers the
 * "SampleAvatar" prefab once before any helper runs, and Scene replaces the adapter list under the
 * "AvatarAdapterInstaller" key on every call, so tests must not overlap, which the assembly
 * attribute ensures.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BeatSaber.AvatarCore;
using Game;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;
using Zenject;

// The engine stand-in's catalog and the console log are shared.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AvatarCore.Tests {
    internal static class Host {
        /// <summary>
        /// Runs once, on first use of Host; the prefab carries a SampleAvatar, which is why
        /// Lobby.avatar can cast the loaded avatar to it.
        /// </summary>
        static Host() {
            var avatarPrefab = new GameObject();
            avatarPrefab.AddComponent<SampleAvatar>();
            Addressables.Put("SampleAvatar", avatarPrefab);
        }

        public static SampleAvatarAdapterInstallerSO Adapter(string id, bool fallback = false, int sortOrder = 0) {
            // Every adapter is selectable and declares optional data type 7, the type the
            // optional-data tests send.
            return new SampleAvatarAdapterInstallerSO(id, fallback, true, sortOrder, new uint[] { 7 }, "SampleAvatar", "SampleSelectionView", "SampleAvatarEditor");
        }

        public static Task<DiContainer> Scene(IBeatSaberMultiplayerSessionManager session, params UnityEngine.Object[] adapters) {
            // Overwrites whatever adapters an earlier test put under this key; null entries are
            // passed on unchanged for the installer to handle.
            Addressables.Put("AvatarAdapterInstaller", adapters);
            return GameScopes.CreateSceneAsync(session, new NodePoseSyncStateManager());
        }

        public static GameObject Child(GameObject parent) {
            var child = new GameObject();
            // false keeps the child's local position at zero, so it starts at the parent's origin.
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        /// <summary>
        /// Adds the component and sets its serialized fields from name and value pairs.
        /// </summary>
        public static T Add<T>(GameObject gameObject, params object[] fields) where T : Component, new() {
            // fields must come in name, value pairs; each name is cast to string and its value is
            // set on the serialized field of that name.
            T component = gameObject.AddComponent<T>();
            for (int i = 0; i < fields.Length; i += 2) {
                EngineHost.SetSerializedField(component, (string)fields[i], fields[i + 1]);
            }
            return component;
        }

        public static OptionalAvatarData Data(uint dataType, params byte[] bytes) {
            // length is the whole array's length, so every byte given counts as used.
            return new OptionalAvatarData { dataType = dataType, data = bytes, length = bytes.Length };
        }

        public static string Log(Action action) {
            TextWriter console = Console.Out;
            var log = new StringWriter();
            // Output is redirected only for the duration of the action; finally restores the
            // console even if the action throws, in which case nothing is returned.
            Console.SetOut(log);
            try {
                action();
            }
            finally {
                Console.SetOut(console);
            }
            return log.ToString();
        }
    }

    /// <summary>
    /// Two joined sessions; player B's place in player A's lobby, with an AvatarController.
    /// </summary>
    internal class Lobby {
        /// <summary>
        /// Player B as session A sees it; tests change its offsetSyncTime and avatar data to drive
        /// A's view of B.
        /// </summary>
        public readonly ConnectedPlayer playerBOnA = new ConnectedPlayer { userId = "b", userName = "Bob" };
        public readonly LocalMultiplayerSession sessionA = new LocalMultiplayerSession(new ConnectedPlayer { userId = "a", isMe = true });
        public readonly LocalMultiplayerSession sessionB = new LocalMultiplayerSession(new ConnectedPlayer { userId = "b", isMe = true });
        public readonly NodePoseSyncStateManager poses = new NodePoseSyncStateManager();
        public readonly GameObject place = new GameObject();
        public DiContainer scope;
        public Transform parent;
        public AvatarController controller;

        public SampleAvatar avatar => (SampleAvatar)controller.avatar;

        public static async Task<Lobby> Create(params IAvatarSystem[] systems) {
            var lobby = new Lobby();
            // Each session joins the other; on A's side B is the playerBOnA record, which the
            // player scope below is built for.
            lobby.sessionA.Join(lobby.sessionB, lobby.playerBOnA);
            lobby.sessionB.Join(lobby.sessionA, new ConnectedPlayer { userId = "a" });
            // Scene A loads no adapters, so its systems come only from the bindings below.
            Addressables.Put("AvatarAdapterInstaller");
            DiContainer sceneA = await GameScopes.CreateSceneAsync(lobby.sessionA, lobby.poses);
            foreach (IAvatarSystem system in systems) {
                sceneA.BindInstance(system);
            }
            // A child scope of scene A for player B, installed with LobbyAvatarInstaller.
            lobby.scope = GameScopes.CreatePlayerScope<LobbyAvatarInstaller>(sceneA, lobby.playerBOnA);
            lobby.parent = Host.Child(lobby.place).transform;
            // The avatar is parented under a child transform of place, not under place itself.
            lobby.controller = Host.Add<AvatarController>(lobby.place, "_parentingTransform", lobby.parent);
            return lobby;
        }

        /// <summary>
        /// Must follow Create: the controller is bound into the player scope before the game object
        /// is injected, and one frame is played so its start-up runs with those bindings.
        /// </summary>
        public void Start() {
            scope.BindInstance(controller);
            scope.InjectGameObject(place);
            EngineHost.PlayFrame(place);
        }

        /// <summary>
        /// Player B's avatar data arrives, listing these avatar types.
        /// </summary>
        public void Show(params string[] ids) {
            // Each id becomes its hash, with no optional types; setting this data on playerBOnA is
            // what A's controller reacts to.
            playerBOnA.SetAvatarData(new MultiplayerAvatarsData(ids.Select(id => new MultiplayerAvatarData(new AvatarSystemIdentifier(id).hash)).ToList(), new uint[0]));
        }

        public void Tick() {
            // Ticks every ITickable the player scope resolves, such as its pose data provider, in
            // the order resolved.
            foreach (ITickable tickable in scope.Resolve<List<ITickable>>()) {
                tickable.Tick();
            }
        }

        /// <summary>
        /// Player B's scene, with the adapter of avatar type "a".
        /// </summary>
        public Task<DiContainer> SceneB() {
            return Host.Scene(sessionB, Host.Adapter("a"));
        }
    }

    /// <summary>
    /// Counts its avatar loads, and holds them back while its gate is open.
    /// </summary>
    internal class TrackedSystem : SampleAvatarSystem {
        /// <summary>
        /// Counts every InstantiateAvatar call, including ones still held by the gate.
        /// </summary>
        public int instantiated;
        public Avatar lastAvatar;
        public TaskCompletionSource<bool> gate;

        public TrackedSystem(string id, bool fallback = false) : base(id, fallback, true, 0, new uint[0], "SampleAvatar", "SampleSelectionView", "SampleAvatarEditor") {
        }

        /// <summary>
        /// The count rises before waiting on the gate, so a test sees a load begun while it is
        /// held; lastAvatar is set only once the base load completes.
        /// </summary>
        public override async Task<Avatar> InstantiateAvatar(AvatarDisplayContext avatarDisplayContext, int levelOfDetail, DiContainer container = null) {
            instantiated++;
            if (gate != null) {
                await gate.Task;
            }
            return lastAvatar = await base.InstantiateAvatar(avatarDisplayContext, levelOfDetail, container);
        }
    }
}
