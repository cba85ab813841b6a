/*
 * Checks what the installers bind: the scene registry built from the adapters found under the
 * catalog label, and the per-player scopes for lobby and gameplay. Both tests build their scene
 * through Host.Scene, so the adapter list passed replaces any earlier one.
 */
using System;
using System.Linq;
using BeatSaber.AvatarCore;
using Game;
using UnityEngine.AddressableAssets;
using Xunit;
using Zenject;

namespace AvatarCore.Tests {
    public class InstallerTests {
        [Fact]
        public void AdaptersUnderTheLabelReachTheRegistryAndNullEntriesAreSkipped() {
            var session = new LocalMultiplayerSession(new ConnectedPlayer());
            DiContainer scene = null;

            // The null entry between the two adapters is logged and skipped, and x (sort order 1)
            // still lands after y (0) in the selectable list.
            string log = Host.Log(() => scene = Host.Scene(session, Host.Adapter("x", false, 1), null, Host.Adapter("y")).Result);

            Assert.Contains("AvatarAdapterInstaller was not provided", log);
            Assert.Equal(new[] { "y", "x" }, scene.Resolve<AvatarSystemCollection>().selectableAvatarSystems.Select(system => system.typeIdentifier.value));
            Assert.NotNull(scene.Resolve<OptionalAvatarDataSyncHandler>());
            // The same OptionalAvatarDataSender instance is what the scene resolves as
            // IDisposable, so disposing the scene's disposables reaches it.
            Assert.Same(scene.Resolve<OptionalAvatarDataSender>(), scene.Resolve<IDisposable>());
        }

        [Fact]
        public void PlayerScopesBindTheDisplayContextProvidersAndLimitedPoses() {
            var player = new ConnectedPlayer { userId = "b" };
            DiContainer scene = Host.Scene(new LocalMultiplayerSession(new ConnectedPlayer())).Result;

            DiContainer lobby = GameScopes.CreatePlayerScope<LobbyAvatarInstaller>(scene, player);
            DiContainer game = GameScopes.CreatePlayerScope<MultiplayerGameAvatarInstaller>(scene, player);

            Assert.Equal(AvatarDisplayContext.MultiplayerLobby, lobby.Resolve<AvatarDisplayContext>());
            Assert.Equal(AvatarDisplayContext.MultiplayerGameplay, game.Resolve<AvatarDisplayContext>());
            // Both scopes bind the same player and the same kinds of providers; only the display
            // context differs between them.
            foreach (DiContainer scope in new[] { lobby, game }) {
                Assert.Same(player, scope.Resolve<IBeatSaberConnectedPlayer>());
                Assert.IsType<ConnectedPlayerAvatarVisualDataProvider>(scope.Resolve<IAvatarVisualDataProvider>());
                Assert.IsType<ConnectedPlayerOptionalAvatarDataProvider>(scope.Resolve<IOptionalAvatarDataProvider>());
                Assert.IsType<LimitAvatarPoseRestriction>(scope.Resolve<IAvatarPoseRestriction>());
                // The pose data provider is also the scope's tickable, so ticking the scope
                // refreshes the pose it provides.
                Assert.Same(scope.Resolve<IAvatarPoseDataProvider>(), scope.Resolve<ITickable>());
            }
        }
    }
}
