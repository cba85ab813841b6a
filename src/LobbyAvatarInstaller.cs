/*
 * Sets up one lobby avatar's container. It rebinds the injected connected player and marks the
 * display context as lobby. It then binds the visual, pose and optional data providers, along with
 * a limiting pose restriction that uses default parameters.
 */
using Zenject;

namespace BeatSaber.AvatarCore
{
    public class LobbyAvatarInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.BindInstance(_connectedPlayer);
            Container.Bind<AvatarDisplayContext>().FromInstance(AvatarDisplayContext.MultiplayerLobby);
            Container.BindInterfacesTo<ConnectedPlayerAvatarVisualDataProvider>().AsSingle();
            Container.Bind<IAvatarPoseRestriction>().To<LimitAvatarPoseRestriction>().AsSingle();
            Container.Bind<LimitAvatarPoseRestriction.Parameters>().FromInstance(new LimitAvatarPoseRestriction.Parameters()).AsSingle();
            Container.BindInterfacesTo<ConnectedPlayerAvatarPoseDataProvider>().AsSingle();
            Container.BindInterfacesTo<ConnectedPlayerOptionalAvatarDataProvider>().AsSingle();
        }

        [Inject]
        private readonly IBeatSaberConnectedPlayer _connectedPlayer;
    }
}
