// Stand-in for the Unity engine: a plain replacement with only the members this project calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    /// <summary>
    /// Holds components, the first of which is its Transform. Destroying it destroys its components
    /// and its children.
    /// </summary>
    public sealed class GameObject : Object {
        private readonly List<Component> _components = new List<Component>();
        private bool _activeSelf = true;

        public GameObject() {
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }

        internal IReadOnlyList<Component> components => _components;

        public bool activeSelf => _activeSelf;

        public void SetActive(bool value) {
            _activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new() {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type) {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            _components.Add(component);
            return component;
        }

        public T GetComponent<T>() {
            return _components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() {
            return _components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        internal override void DestroyNow() {
            base.DestroyNow();
            foreach (Component component in _components) {
                component.DestroyNow();
            }
            foreach (Transform child in transform.children.ToArray()) {
                child.gameObject.DestroyNow();
            }
        }
    }
}
