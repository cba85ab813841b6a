/*
 * Sets up the avatar services: it binds the optional-data sync handler, the optional-data sender
 * and the avatar system collection as single instances. Before installing, it registers each
 * adapter installer asset loaded under the label below. Null entries from loading are logged and
 * skipped, so one missing asset does not stop the others from being registered.
 */
using System.Collections.Generic;
using BGLib.AppFlow.Initialization;
using UnityEngine;
using Zenject;

namespace BeatSaber.AvatarCore
{
    public class AvatarsAsyncInstaller : AddressablesAsyncInstaller<AbstractAdapterInstallerSO>
    {
        protected override string assetLabelRuntimeKey
        {
            get { return "AvatarAdapterInstaller"; }
        }

        public override void InstallBindings()
        {
            Container.Bind<OptionalAvatarDataSyncHandler>().AsSingle();
            Container.BindInterfacesAndSelfTo<OptionalAvatarDataSender>().AsSingle();
            Container.Bind<AvatarSystemCollection>().AsSingle();
        }

        protected override void LoadResourcesBeforeInstall(IList<AbstractAdapterInstallerSO> adaptersInstallers, IInstallerRegistry registry)
        {
            foreach (var installer in adaptersInstallers)
            {
                if (installer == null)
                {
                    Debug.LogError("[AvatarsInstaller] AvatarAdapterInstaller was not provided by loading system, this is unexpected");
                    continue;
                }
                registry.AddInstaller(installer);
            }
        }
    }
}
