// Replacement for Zenject, written from this project's calls to it: only the members they use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject {
    /// <summary>
    /// Bindings of contracts to shared instances, made on first resolve. A lookup that finds nothing
    /// here asks the parent; a List&lt;T&gt; gets every binding of T here and in the parents.
    /// </summary>
    public class DiContainer {
        private readonly DiContainer _parent;
        private readonly List<KeyValuePair<Type, Provider>> _bindings = new List<KeyValuePair<Type, Provider>>();

        public DiContainer(DiContainer parent = null) {
            _parent = parent;
        }

        public ConcreteBinder Bind<TContract>() {
            return Bind(typeof(TContract), typeof(TContract));
        }

        public void BindInstance<TContract>(TContract instance) {
            Bind<TContract>().FromInstance(instance);
        }

        /// <summary>
        /// One shared instance of TConcrete for each of its interfaces.
        /// </summary>
        public ConcreteBinder BindInterfacesTo<TConcrete>() {
            return Bind(typeof(TConcrete), typeof(TConcrete).GetInterfaces());
        }

        public ConcreteBinder BindInterfacesAndSelfTo<TConcrete>() {
            return Bind(typeof(TConcrete), typeof(TConcrete).GetInterfaces().Append(typeof(TConcrete)).ToArray());
        }

        public TContract Resolve<TContract>() {
            return (TContract)Resolve(typeof(TContract), false);
        }

        /// <summary>
        /// Fills the [Inject] and [InjectOptional] fields, base classes' included. An optional field
        /// with nothing bound keeps its value.
        /// </summary>
        public void Inject(object injectable) {
            // Only fields are filled here; Zenject also injects [Inject] properties and methods,
            // which this stub leaves alone.
            for (Type type = injectable.GetType(); type != null; type = type.BaseType) {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    bool optional = field.IsDefined(typeof(InjectOptionalAttribute));
                    if (!optional && !field.IsDefined(typeof(InjectAttribute))) {
                        continue;
                    }
                    object value = Resolve(field.FieldType, optional);
                    if (value != null) {
                        field.SetValue(injectable, value);
                    }
                }
            }
        }

        public void InjectGameObject(GameObject gameObject) {
            foreach (MonoBehaviour behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>()) {
                Inject(behaviour);
            }
        }

        private ConcreteBinder Bind(Type concreteType, params Type[] contracts) {
            var provider = new Provider(this, concreteType);
            foreach (Type contract in contracts) {
                _bindings.Add(new KeyValuePair<Type, Provider>(contract, provider));
            }
            return new ConcreteBinder(provider);
        }

        private object Resolve(Type contract, bool optional) {
            if (contract == typeof(DiContainer)) {
                return this;
            }
            if (contract.IsGenericType && contract.GetGenericTypeDefinition() == typeof(List<>)) {
                var list = (IList)Activator.CreateInstance(contract);
                foreach (Provider listed in ProvidersFor(contract.GetGenericArguments()[0])) {
                    list.Add(listed.GetInstance());
                }
                return list;
            }
            // When several bindings match, this takes the first, own ones before the parent's,
            // where Zenject throws. A missing binding throws InvalidOperationException rather than
            // ZenjectException.
            Provider provider = ProvidersFor(contract).FirstOrDefault();
            if (provider == null && !optional) {
                throw new InvalidOperationException($"Unable to resolve '{contract.FullName}': nothing is bound to it");
            }
            return provider?.GetInstance();
        }

        private IEnumerable<Provider> ProvidersFor(Type contract) {
            IEnumerable<Provider> own = _bindings.Where(binding => binding.Key == contract).Select(binding => binding.Value);
            return _parent == null ? own : own.Concat(_parent.ProvidersFor(contract));
        }

        private object Instantiate(Type concreteType) {
            ConstructorInfo constructor = concreteType.GetConstructors().OrderByDescending(candidate => candidate.GetParameters().Length).First();
            object instance = constructor.Invoke(constructor.GetParameters().Select(parameter => Resolve(parameter.ParameterType, false)).ToArray());
            Inject(instance);
            return instance;
        }

        internal class Provider {
            private readonly DiContainer _container;
            private object _instance;
            private bool _hasInstance;

            public Provider(DiContainer container, Type concreteType) {
                _container = container;
                this.concreteType = concreteType;
            }

            public Type concreteType { get; set; }

            public void SetInstance(object instance) {
                _instance = instance;
                _hasInstance = true;
            }

            /// <summary>
            /// Every binding keeps the first instance it makes, whereas a Zenject binding with no
            /// scope set is transient.
            /// </summary>
            public object GetInstance() {
                if (!_hasInstance) {
                    SetInstance(_container.Instantiate(concreteType));
                }
                return _instance;
            }
        }
    }

    public class ConcreteBinder {
        private readonly DiContainer.Provider _provider;

        internal ConcreteBinder(DiContainer.Provider provider) {
            _provider = provider;
        }

        public ConcreteBinder To<TConcrete>() {
            _provider.concreteType = typeof(TConcrete);
            return this;
        }

        public ConcreteBinder FromInstance(object instance) {
            _provider.SetInstance(instance);
            return this;
        }

        /// <summary>
        /// Every binding here already has one shared instance.
        /// </summary>
        public void AsSingle() {
        }
    }
}
