// Stand-in for UniTask (Cysharp.Threading.Tasks): Forget, AttachExternalCancellation and GetCancellationTokenOnDestroy.
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public static class UniTaskExtensions
    {
        /// <summary>
        /// Runs the task without awaiting it. A failure is logged through Debug.LogException when
        /// the task ends; a cancellation is not an error and is not logged.
        /// </summary>
        public static void Forget(this UniTask task) => Observe(task.AsTask());

        /// <summary>
        /// The returned task ends like the given one, or with an OperationCanceledException as soon
        /// as the token is cancelled, whichever comes first. The given task keeps running.
        /// </summary>
        public static UniTask<T> AttachExternalCancellation<T>(this UniTask<T> task, CancellationToken cancellationToken)
        {
            var source = task.AsTask();
            if (!cancellationToken.CanBeCanceled || source.IsCompleted)
                return task;
            if (cancellationToken.IsCancellationRequested)
                return new UniTask<T>(Task.FromCanceled<T>(cancellationToken));

            var completion = new TaskCompletionSource<T>();
            var registration = cancellationToken.Register(() => completion.TrySetCanceled(cancellationToken));
            WhenDone(source, () =>
            {
                registration.Dispose();
                try
                {
                    completion.TrySetResult(source.GetAwaiter().GetResult());
                }
                catch (OperationCanceledException e)
                {
                    completion.TrySetCanceled(e.CancellationToken);
                }
                catch (Exception e)
                {
                    completion.TrySetException(e);
                }
            });
            return new UniTask<T>(completion.Task);
        }

        /// <summary>
        /// The token that is cancelled when the behaviour is destroyed.
        /// </summary>
        public static CancellationToken GetCancellationTokenOnDestroy(this MonoBehaviour monoBehaviour) =>
            monoBehaviour.destroyCancellationToken;

        private static void Observe(Task task) => WhenDone(task, () => Report(task));

        private static void Report(Task task)
        {
            if (!task.IsFaulted)
                return;
            foreach (var exception in task.Exception.InnerExceptions)
                Debug.LogException(exception);
        }

        /// <summary>
        /// Runs the action right where the task ends (on the completing caller, without a
        /// SynchronizationContext or a thread), or at once when it has already ended.
        /// </summary>
        private static void WhenDone(Task task, Action action)
        {
            if (task.IsCompleted)
                action();
            else
                task.ConfigureAwait(false).GetAwaiter().UnsafeOnCompleted(action);
        }
    }
}
