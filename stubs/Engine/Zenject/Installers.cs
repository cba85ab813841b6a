// Replacement for Zenject, written from this project's calls to it: only the members they use.
using System;
using UnityEngine;

namespace Zenject {
    [AttributeUsage(AttributeTargets.Field)]
    public class InjectAttribute : Attribute {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class InjectOptionalAttribute : Attribute {
    }

    public interface ITickable {
        void Tick();
    }

    /// <summary>
    /// Installs into the container that injects it.
    /// </summary>
    public class MonoInstaller : MonoBehaviour {
        [Inject]
        private readonly DiContainer _container = null;

        protected DiContainer Container => _container;

        public virtual void InstallBindings() {
        }
    }

    /// <summary>
    /// Installs into the container that injects it.
    /// </summary>
    public class ScriptableObjectInstaller : ScriptableObject {
        [Inject]
        private readonly DiContainer _container = null;

        protected DiContainer Container => _container;

        public virtual void InstallBindings() {
        }
    }
}
