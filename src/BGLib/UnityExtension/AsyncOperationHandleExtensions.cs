/*
 * Makes an AsyncOperationHandle<T> awaitable by awaiting its Task, so await yields the loaded T.
 */
using System.Runtime.CompilerServices;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace BGLib.UnityExtension {
    public static class AsyncOperationHandleExtensions {
        public static TaskAwaiter<T> GetAwaiter<T>(this AsyncOperationHandle<T> handle) {
            return handle.Task.GetAwaiter();
        }
    }
}
