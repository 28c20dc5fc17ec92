// Stand-in for Unity Addressables (UnityEngine.AddressableAssets, UnityEngine.ResourceManagement): scenes by key from the host's registered scenes, no remote content.
using System;
using System.Collections;
using System.Threading.Tasks;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    internal sealed class AddrOp
    {
        public object result;
        public bool done, released;
        public string name;
        public Action<AddrOp> completed;
        public readonly TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();
        public void Complete(object r, Exception e = null)
        {
            if (done) return;
            result = r;
            done = true;
            if (e != null) Debug.LogException(e);
            var c = completed; completed = null;
            if (c != null) foreach (Action<AddrOp> h in c.GetInvocationList()) Engine.Guard(() => h(this));
            tcs.TrySetResult(r);
        }
        public void OnCompleted(Action<AddrOp> h) { if (done) Engine.Guard(() => h(this)); else completed += h; }
    }

    /// <summary>
    /// This handle has no Status, OperationException or Completed event, which the Addressables
    /// handle provides; here, completion shows only through IsDone, Task and enumeration.
    /// </summary>
    public struct AsyncOperationHandle<TObject> : IEnumerator, IEquatable<AsyncOperationHandle<TObject>>
    {
        internal readonly AddrOp m_op;
        internal AsyncOperationHandle(AddrOp op) { m_op = op; }
        AddrOp Op => m_op != null && !m_op.released ? m_op : throw new Exception("Attempting to use an invalid operation handle");
        public bool IsValid() => m_op != null && !m_op.released;
        public bool IsDone => !IsValid() || m_op.done;
        public TObject Result => Op.result is TObject t ? t : default;
        public Task<TObject> Task { get { var op = Op; return op.tcs.Task.ContinueWith(t => t.Result is TObject r ? r : default, TaskContinuationOptions.ExecuteSynchronously); } }
        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<TObject> h) => new AsyncOperationHandle(h.m_op);
        object IEnumerator.Current => Result;
        bool IEnumerator.MoveNext() => !IsDone;
        void IEnumerator.Reset() { }
        public bool Equals(AsyncOperationHandle<TObject> o) => m_op == o.m_op;
        public override bool Equals(object o) => o is AsyncOperationHandle<TObject> h && Equals(h);
        public override int GetHashCode() => m_op?.GetHashCode() ?? 0;
    }

    public struct AsyncOperationHandle : IEnumerator, IEquatable<AsyncOperationHandle>
    {
        internal readonly AddrOp m_op;
        internal AsyncOperationHandle(AddrOp op) { m_op = op; }
        AddrOp Op => m_op != null && !m_op.released ? m_op : throw new Exception("Attempting to use an invalid operation handle");
        public bool IsValid() => m_op != null && !m_op.released;
        public bool IsDone => !IsValid() || m_op.done;
        public object Result => Op.result;
        object IEnumerator.Current => Result;
        bool IEnumerator.MoveNext() => !IsDone;
        void IEnumerator.Reset() { }
        public bool Equals(AsyncOperationHandle o) => m_op == o.m_op;
        public override bool Equals(object o) => o is AsyncOperationHandle h && Equals(h);
        public override int GetHashCode() => m_op?.GetHashCode() ?? 0;
    }
}

namespace UnityEngine.ResourceManagement.ResourceProviders
{
    /// <summary>
    /// This SceneInstance lacks the ActivateAsync method that Addressables provides for finishing a
    /// load started with activateOnLoad false.
    /// </summary>
    public struct SceneInstance
    {
        internal SceneOp m_load;
        internal SceneData m_data;
        public Scene Scene => m_data != null ? new Scene(m_data.handle) : m_load?.result != null ? new Scene(m_load.result.handle) : default;
        public override int GetHashCode() => Scene.GetHashCode();
        public override bool Equals(object o) => o is SceneInstance s && s.Scene == Scene;
    }
}

namespace UnityEngine.ResourceManagement.Exceptions
{
    public class InvalidKeyException : Exception
    {
        public InvalidKeyException(object key) : base($"No Location found for Key={key}") { }
    }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        static AsyncOperationHandle<T> Done<T>(string name, T result, Exception e = null)
        {
            var op = new AddrOp { name = name };
            op.Complete(result, e);
            return new AsyncOperationHandle<T>(op);
        }

        public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key, LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true)
        {
            var name = key?.ToString();
            // An unknown key gives an already-completed handle with an empty SceneInstance, and
            // the error is only logged. The Addressables handle would report Status Failed and
            // carry the exception.
            if (name == null || !SceneManager.s_registered.ContainsKey(name))
                return Done("Scene " + name, default(SceneInstance), new ResourceManagement.Exceptions.InvalidKeyException(key));
            var op = new AddrOp { name = "Scene " + name };
            var load = SceneManager.QueueLoad(name, loadMode,
                so => op.Complete(new SceneInstance { m_load = so }),
                so => { if (so.result == null) op.Complete(default(SceneInstance), new Exception($"Scene '{name}' failed to load.")); else { op.Complete(new SceneInstance { m_load = so, m_data = so.result }); ReleaseOnUnload(op, so.result.handle); } });
            load.op.allowSceneActivation = activateOnLoad;
            return new AsyncOperationHandle<SceneInstance>(op);
        }

        // As Addressables does, a scene unloaded another way (a Single load replacing it) releases its handle.
        static void ReleaseOnUnload(AddrOp op, int sceneHandle)
        {
            UnityEngine.Events.UnityAction<Scene> unloaded = null;
            unloaded = s => { if (s.handle == sceneHandle) { op.released = true; SceneManager.sceneUnloaded -= unloaded; } };
            SceneManager.sceneUnloaded += unloaded;
        }

        public static AsyncOperationHandle<SceneInstance> UnloadSceneAsync(AsyncOperationHandle<SceneInstance> handle, bool autoReleaseHandle = true)
        {
            if (!handle.IsValid()) return Done("UnloadScene", default(SceneInstance), new Exception("Attempting to use an invalid operation handle"));
            var r = UnloadSceneAsync(handle.Result, false);
            if (autoReleaseHandle) r.m_op.OnCompleted(_ => handle.m_op.released = true);
            return r;
        }
        public static AsyncOperationHandle<SceneInstance> UnloadSceneAsync(SceneInstance scene, bool autoReleaseHandle = true)
        {
            var op = new AddrOp { name = "UnloadScene " + scene.Scene.name };
            var u = SceneManager.QueueUnload(scene.Scene, _ => op.Complete(scene));
            if (u == null) op.Complete(scene, new Exception("Scene to unload is invalid or is the last loaded scene."));
            return new AsyncOperationHandle<SceneInstance>(op);
        }

        /// <summary>
        /// Completes at once with 0 for any key. Addressables instead reports the size of the key's
        /// remote bundles that are not yet cached.
        /// </summary>
        public static AsyncOperationHandle<long> GetDownloadSizeAsync(object key) => Done("GetDownloadSize " + key, 0L);
        public static void Release<T>(AsyncOperationHandle<T> handle) { if (handle.IsValid()) handle.m_op.released = true; }
    }
}
