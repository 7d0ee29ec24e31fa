// Stand-in for UniTask (Cysharp.Threading.Tasks): the awaitable UniTask and UniTask<T> structs over System.Threading.Tasks.Task.
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Cysharp.Threading.Tasks
{
    /// <summary>
    /// An awaitable operation without a result. The default value is an already completed task.
    /// Awaiting captures the current SynchronizationContext, so under the player the continuation
    /// runs on its frame loop.
    /// </summary>
    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        private readonly Task _task;

        internal UniTask(Task task)
        {
            _task = task;
        }

        public static UniTask CompletedTask => default;

        internal Task AsTask() => _task ?? Task.CompletedTask;

        public Awaiter GetAwaiter() => new Awaiter(AsTask());

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            private readonly TaskAwaiter _awaiter;

            internal Awaiter(Task task)
            {
                _awaiter = task.GetAwaiter();
            }

            public bool IsCompleted => _awaiter.IsCompleted;

            public void GetResult() => _awaiter.GetResult();

            public void OnCompleted(Action continuation) => _awaiter.OnCompleted(continuation);

            public void UnsafeOnCompleted(Action continuation) => _awaiter.UnsafeOnCompleted(continuation);
        }
    }

    /// <summary>
    /// An awaitable operation with a result; either holds the result directly or wraps a Task.
    /// </summary>
    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        private readonly Task<T> _task;
        internal UniTask(Task<T> task)
        {
            _task = task;
        }

        internal Task<T> AsTask() => _task ?? Task.FromResult(default(T));

        public Awaiter GetAwaiter() => new Awaiter(AsTask());

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            private readonly TaskAwaiter<T> _awaiter;

            internal Awaiter(Task<T> task)
            {
                _awaiter = task.GetAwaiter();
            }

            public bool IsCompleted => _awaiter.IsCompleted;

            public T GetResult() => _awaiter.GetResult();

            public void OnCompleted(Action continuation) => _awaiter.OnCompleted(continuation);

            public void UnsafeOnCompleted(Action continuation) => _awaiter.UnsafeOnCompleted(continuation);
        }
    }
}
