// Stand-in for the game's scene and player contexts: the scene's container, where the avatar
// adapters are loaded and installed, and a player's scope under it.
using System.Threading.Tasks;
using BeatSaber.AvatarCore;
using UnityEngine;
using Zenject;

namespace Game {
    public static class GameScopes {
        /// <summary>
        /// The scene's container with the session and the pose syncs bound, where
        /// AvatarsAsyncInstaller loads the adapters under its label and installs.
        /// </summary>
        public static async Task<DiContainer> CreateSceneAsync(IBeatSaberMultiplayerSessionManager session, INodePoseSyncStateManager nodePoseSyncStateManager) {
            var scene = new DiContainer();
            scene.BindInstance(session);
            scene.BindInstance(nodePoseSyncStateManager);
            AvatarsAsyncInstaller installer = new GameObject().AddComponent<AvatarsAsyncInstaller>();
            scene.Inject(installer);
            await installer.InstallAsync();
            return scene;
        }

        /// <summary>
        /// A player's scope installed by TInstaller, under a context that hands the player in.
        /// </summary>
        public static DiContainer CreatePlayerScope<TInstaller>(DiContainer scene, IBeatSaberConnectedPlayer player) where TInstaller : MonoInstaller, new() {
            var playerContext = new DiContainer(scene);
            playerContext.BindInstance(player);
            var scope = new DiContainer(playerContext);
            TInstaller installer = new GameObject().AddComponent<TInstaller>();
            scope.Inject(installer);
            installer.InstallBindings();
            return scope;
        }
    }
}
