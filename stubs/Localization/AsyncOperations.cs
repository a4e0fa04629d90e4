// Stand-in for Addressables' UnityEngine.ResourceManagement.AsyncOperations handles (AsyncOperationHandle,
// AsyncOperationHandle<T>): an operation that is done at once or completes later, then calls Completed.
using System;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    /// <summary>The operation shared by the typed and untyped handles.</summary>
    public abstract class AsyncOperationBase
    {
        public bool IsDone { get; protected set; }
        public abstract object ResultObject { get; }
        internal Action<AsyncOperationHandle> untyped;
    }

    public class AsyncOperation<T> : AsyncOperationBase
    {
        public T Result;
        internal Action<AsyncOperationHandle<T>> typed;
        public override object ResultObject => Result;

        public void Complete(T result)
        {
            if (IsDone)
                return;
            Result = result;
            IsDone = true;
            var t = typed; var u = untyped;
            typed = null; untyped = null;
            t?.Invoke(new AsyncOperationHandle<T>(this));
            u?.Invoke(new AsyncOperationHandle(this));
        }
    }

    public struct AsyncOperationHandle<T>
    {
        readonly AsyncOperation<T> op;
        public AsyncOperationHandle(AsyncOperation<T> op) { this.op = op; }

        public bool IsDone => op != null && op.IsDone;
        public T Result => op != null ? op.Result : default;
        /// <summary>Added after completion, the handler runs at once, as Addressables does.</summary>
        public event Action<AsyncOperationHandle<T>> Completed
        {
            add { if (op.IsDone) value(this); else op.typed += value; }
            remove { op.typed -= value; }
        }

        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<T> h) => new AsyncOperationHandle(h.op);
    }

    public struct AsyncOperationHandle
    {
        readonly AsyncOperationBase op;
        public AsyncOperationHandle(AsyncOperationBase op) { this.op = op; }

        public bool IsDone => op != null && op.IsDone;
        public object Result => op?.ResultObject;

        public event Action<AsyncOperationHandle> Completed
        {
            add { if (op.IsDone) value(this); else op.untyped += value; }
            remove { op.untyped -= value; }
        }
    }
}
