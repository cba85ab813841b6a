using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Zenject;

namespace BGLib.AppFlow.Initialization {
    /// <summary>
    /// Loads the assets under its label before installing and hands them to the subclass, which
    /// registers installers from them. Those are installed into the same container after its own
    /// bindings.
    /// </summary>
    public abstract class AddressablesAsyncInstaller<T> : MonoInstaller, IInstallerRegistry where T : Object {
        private readonly List<ScriptableObjectInstaller> _installers = new List<ScriptableObjectInstaller>();

        protected abstract string assetLabelRuntimeKey { get; }

        protected abstract void LoadResourcesBeforeInstall(IList<T> assets, IInstallerRegistry registry);

        public async Task InstallAsync() {
            IList<T> assets = await Addressables.LoadAssetsAsync<T>(assetLabelRuntimeKey, null).Task;
            LoadResourcesBeforeInstall(assets, this);
            InstallBindings();
            foreach (ScriptableObjectInstaller installer in _installers) {
                Container.Inject(installer);
                installer.InstallBindings();
            }
        }

        public void AddInstaller(ScriptableObjectInstaller installer) {
            _installers.Add(installer);
        }
    }
}
