// Stand-in for the Unity engine: a plain replacement with only the members this project calls.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public class Component : Object {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component {
        public bool enabled { get; set; } = true;
    }

    /// <summary>
    /// Its messages (Start, Update, OnDestroy) are found by name, as the engine does, and played by
    /// EngineHost.PlayFrame.
    /// </summary>
    public class MonoBehaviour : Behaviour {
        private readonly List<IEnumerator> _coroutines = new List<IEnumerator>();

        internal bool started;

        /// <summary>
        /// Runs the routine to its first yield at once; PlayFrame moves it on one step a frame.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) {
            if (routine.MoveNext()) {
                _coroutines.Add(routine);
            }
        }

        public void StopAllCoroutines() {
            _coroutines.Clear();
        }

        internal void StepCoroutines() {
            foreach (IEnumerator routine in _coroutines.ToArray()) {
                if (!routine.MoveNext()) {
                    _coroutines.Remove(routine);
                }
            }
        }

        internal object SendMessage(string methodName) {
            for (System.Type type = GetType(); type != null; type = type.BaseType) {
                MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
                if (method != null) {
                    return method.Invoke(this, null);
                }
            }
            return null;
        }

        internal override void DestroyNow() {
            base.DestroyNow();
            _coroutines.Clear();
            SendMessage("OnDestroy");
        }
    }
}
