// Stand-in for Unity's Addressables: a plain replacement with only the members this project calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets {
    /// <summary>
    /// Assets and prefabs are found by the key or label the host put them under.
    /// </summary>
    public static class Addressables {
        private static readonly Dictionary<object, Object[]> _catalog = new Dictionary<object, Object[]>();

        /// <summary>
        /// The host's call: puts these assets (null entries included) under the key, in place of
        /// what was there.
        /// </summary>
        public static void Put(object key, params Object[] assets) {
            _catalog[key] = assets;
        }

        public static AsyncOperationHandle<IList<T>> LoadAssetsAsync<T>(object key, Action<T> callback) where T : Object {
            IList<T> assets = _catalog.TryGetValue(key, out Object[] found) ? found.Cast<T>().ToList() : new List<T>();
            foreach (T asset in assets) {
                callback?.Invoke(asset);
            }
            return new AsyncOperationHandle<IList<T>>(Task.FromResult(assets));
        }

        internal static GameObject LoadPrefab(object key) {
            return (GameObject)_catalog[key].Single();
        }
    }

    public class AssetReferenceGameObject {
        private readonly string _key;

        public AssetReferenceGameObject(string guid) {
            _key = guid;
        }

        /// <summary>
        /// A new instance of the prefab put under this reference's key.
        /// </summary>
        public AsyncOperationHandle<GameObject> InstantiateAsync() {
            return new AsyncOperationHandle<GameObject>(Task.FromResult(Object.Instantiate(Addressables.LoadPrefab(_key))));
        }
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations {
    public readonly struct AsyncOperationHandle<T> {
        public AsyncOperationHandle(Task<T> task) {
            Task = task;
        }

        public Task<T> Task { get; }
    }
}
