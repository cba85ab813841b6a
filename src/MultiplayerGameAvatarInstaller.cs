/*
 * Sets up a gameplay avatar's container with the gameplay display context, the visual, pose and
 * optional data providers, and a limiting pose restriction with default parameters. Unlike the
 * lobby installer, it does not rebind the connected player, so the providers take it from a
 * binding that already exists.
 */
using Zenject;

namespace BeatSaber.AvatarCore
{
    public class MultiplayerGameAvatarInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<AvatarDisplayContext>().FromInstance(AvatarDisplayContext.MultiplayerGameplay);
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
