// Stand-in for UniTask (Cysharp.Threading.Tasks): UniTaskCompletionSource<T>, a UniTask<T> completed by hand.
using System.Threading.Tasks;

namespace Cysharp.Threading.Tasks
{
    /// <summary>
    /// The first TrySetResult call wins and returns true; later calls return false.
    /// </summary>
    public class UniTaskCompletionSource<T>
    {
        private readonly TaskCompletionSource<T> _source = new TaskCompletionSource<T>();

        public UniTask<T> Task => new UniTask<T>(_source.Task);

        public bool TrySetResult(T result) => _source.TrySetResult(result);
    }
}
