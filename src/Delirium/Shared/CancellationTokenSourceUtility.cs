/*
 * Cancels a CancellationTokenSource if cancellation has not been requested yet, disposes it, and
 * then either clears the caller's variable or hands back a fresh source. The ref overloads write
 * the result back to the caller's field, while the by-value overloads only change a local copy.
 * The Safe variants swallow any exception thrown along the way.
 */
using System.Threading;

namespace Delirium.Shared {
    public static class CancellationTokenSourceUtility {
        /// <summary>
        /// Returns a new source even when tearing down the old one threw, because the old one goes
        /// through the exception-swallowing path.
        /// </summary>
        public static CancellationTokenSource Recreate(CancellationTokenSource source) {
            CancelAndDisposeSafe(source);

            return new CancellationTokenSource();
        }

        /// <summary>
        /// The null written by the ref overload lands in this method's own parameter, so the
        /// caller's variable still holds the disposed source.
        /// </summary>
        public static void CancelAndDispose(CancellationTokenSource source) {
            CancelAndDispose(ref source);
        }

        public static void CancelAndDisposeSafe(CancellationTokenSource source) {
            try {
                CancelAndDispose(ref source);
            }
            catch {
                // ignored
            }
        }

        public static void CancelAndDisposeSafe(ref CancellationTokenSource source) {
            try {
                CancelAndDispose(ref source);
            }
            catch {
                // ignored
            }
        }

        public static void CancelAndDispose(ref CancellationTokenSource source) {
            if (source is null) {
                return;
            }

            if (!source.IsCancellationRequested) {
                source.Cancel();
            }

            source.Dispose();
            source = null;
        }

        /// <summary>
        /// Unlike the Safe variants, an exception from Cancel propagates here and leaves the field
        /// holding the old source.
        /// </summary>
        public static void CancelAndNew(ref CancellationTokenSource source) {
            if (source is null) {
                source = new CancellationTokenSource();
                return;
            }

            if (!source.IsCancellationRequested) {
                source.Cancel();
            }

            source.Dispose();
            source = new CancellationTokenSource();
        }
    }
}
