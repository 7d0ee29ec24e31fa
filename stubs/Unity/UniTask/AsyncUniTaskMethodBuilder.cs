// Stand-in for UniTask (Cysharp.Threading.Tasks): the async method builders behind `async UniTask` and `async UniTask<T>`.
using System;
using System.Runtime.CompilerServices;

namespace Cysharp.Threading.Tasks
{
    /// <summary>
    /// Every call goes to a wrapped AsyncTaskMethodBuilder, so each async UniTask method here is
    /// backed by a System.Threading.Tasks.Task, whereas the UniTask library's builder runs on its
    /// own pooled promise objects.
    /// </summary>
    public struct AsyncUniTaskMethodBuilder
    {
        private AsyncTaskMethodBuilder _inner;

        public static AsyncUniTaskMethodBuilder Create() =>
            new AsyncUniTaskMethodBuilder { _inner = AsyncTaskMethodBuilder.Create() };

        public UniTask Task => new UniTask(_inner.Task);

        public void Start<TStateMachine>(ref TStateMachine stateMachine)
            where TStateMachine : IAsyncStateMachine =>
            _inner.Start(ref stateMachine);

        public void SetStateMachine(IAsyncStateMachine stateMachine) => _inner.SetStateMachine(stateMachine);

        public void SetResult() => _inner.SetResult();

        public void SetException(Exception exception) => _inner.SetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion
            where TStateMachine : IAsyncStateMachine =>
            _inner.AwaitOnCompleted(ref awaiter, ref stateMachine);

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion
            where TStateMachine : IAsyncStateMachine =>
            _inner.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    public struct AsyncUniTaskMethodBuilder<T>
    {
        private AsyncTaskMethodBuilder<T> _inner;

        public static AsyncUniTaskMethodBuilder<T> Create() =>
            new AsyncUniTaskMethodBuilder<T> { _inner = AsyncTaskMethodBuilder<T>.Create() };

        public UniTask<T> Task => new UniTask<T>(_inner.Task);

        public void Start<TStateMachine>(ref TStateMachine stateMachine)
            where TStateMachine : IAsyncStateMachine =>
            _inner.Start(ref stateMachine);

        public void SetStateMachine(IAsyncStateMachine stateMachine) => _inner.SetStateMachine(stateMachine);

        public void SetResult(T result) => _inner.SetResult(result);

        public void SetException(Exception exception) => _inner.SetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion
            where TStateMachine : IAsyncStateMachine =>
            _inner.AwaitOnCompleted(ref awaiter, ref stateMachine);

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion
            where TStateMachine : IAsyncStateMachine =>
            _inner.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }
}
