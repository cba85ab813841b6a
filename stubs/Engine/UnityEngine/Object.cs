// Stand-in for the Unity engine: a plain replacement with only the members this project calls.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    /// <summary>
    /// Base of every engine object. After Destroy the object compares equal to null, as in the engine.
    /// </summary>
    public class Object {
        private bool _destroyed;

        public static void Destroy(Object obj) {
            if (obj != null) {
                obj.DestroyNow();
            }
        }

        internal virtual void DestroyNow() {
            _destroyed = true;
        }

        /// <summary>
        /// A copy of the original with its children and components, and the components' fields that
        /// are declared outside the engine. A field that points at an object inside the original
        /// points at its copy, as in the engine.
        /// </summary>
        public static GameObject Instantiate(GameObject original) {
            var copies = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyHierarchy(original, copies);
            foreach (KeyValuePair<Object, Object> pair in copies) {
                for (Type type = pair.Key.GetType(); type.Assembly != typeof(Object).Assembly; type = type.BaseType) {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        object value = field.GetValue(pair.Key);
                        field.SetValue(pair.Value, value is Object obj && copies.TryGetValue(obj, out Object objCopy) ? objCopy : value);
                    }
                }
            }
            return copy;
        }

        private static GameObject CopyHierarchy(GameObject original, Dictionary<Object, Object> copies) {
            var copy = new GameObject();
            copy.SetActive(original.activeSelf);
            copy.transform.SetLocalPositionAndRotation(original.transform.localPosition, original.transform.localRotation);
            copy.transform.localScale = original.transform.localScale;
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (Component component in original.components) {
                if (component != original.transform) {
                    copies[component] = copy.AddComponent(component.GetType());
                }
            }
            foreach (Transform child in original.transform.children) {
                CopyHierarchy(child.gameObject, copies).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        public static bool operator ==(Object obj1, Object obj2) {
            return IsNull(obj1) ? IsNull(obj2) : ReferenceEquals(obj1, obj2);
        }

        public static bool operator !=(Object obj1, Object obj2) {
            return !(obj1 == obj2);
        }

        public override bool Equals(object other) {
            return other is Object obj ? this == obj : other == null && _destroyed;
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }

        private static bool IsNull(Object obj) {
            return ReferenceEquals(obj, null) || obj._destroyed;
        }
    }

    public class ScriptableObject : Object {
    }
}
