/*
 * Lets code hand a Zenject ScriptableObjectInstaller to a registry of installers.
 */
using Zenject;

namespace BGLib.AppFlow.Initialization {
    public interface IInstallerRegistry {
        void AddInstaller(ScriptableObjectInstaller installer);
    }
}
