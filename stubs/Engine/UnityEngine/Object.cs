// Stand-in for the Unity engine: a plain replacement with only the members this project calls.
using System;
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
        /// A new object with a copy of each of the original's components and their fields; children
        /// are not copied.
        /// </summary>
        public static GameObject Instantiate(GameObject original) {
            var copy = new GameObject();
            foreach (Component component in original.components) {
                if (component is Transform) {
                    continue;
                }
                Component clone = copy.AddComponent(component.GetType());
                for (Type type = component.GetType(); type.Assembly != typeof(Object).Assembly; type = type.BaseType) {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        field.SetValue(clone, field.GetValue(component));
                    }
                }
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
