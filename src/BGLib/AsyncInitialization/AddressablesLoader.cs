/*
 * Instantiates an addressable prefab asynchronously, finds its TInstantiate component and returns
 * it typed as TReturn.
 */
using System.Threading.Tasks;
using BGLib.UnityExtension;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Zenject;

namespace BGLib.AsyncInitialization {
    public static class AddressablesLoader {
        #region AddressablesLoader
        public static async Task<TReturn> InstantiateFromAddressableToContainer<TInstantiate, TReturn>(AssetReferenceGameObject prefab, DiContainer container)
            where TInstantiate : TReturn {
            var prefabGo = await prefab.InstantiateAsync();
            var prefabInstance = prefabGo.GetComponent<TInstantiate>();
            // If container is null, injection should have happened already
            container?.InjectGameObject(prefabGo);
            return prefabInstance;
        }
        #endregion
    }
}
