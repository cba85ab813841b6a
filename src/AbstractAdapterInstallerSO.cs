/*
 * Adapts Zenject's parameterless InstallBindings to an abstract overload that receives the
 * installer's Container directly.
 */
using Zenject;

namespace BeatSaber.AvatarCore {
    public abstract class AbstractAdapterInstallerSO : ScriptableObjectInstaller {
        public override void InstallBindings() {
            InstallBindings(Container);
        }

        public abstract void InstallBindings(DiContainer container);
    }
}
