// Stands in for Akavache.Sqlite3 (not served here): the async mutex the app's repositories and services lock with.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Akavache.Sqlite3.Internal
{
    /// <summary>
    /// Not reentrant: a holder that locks again waits forever.
    /// </summary>
    public class AsyncLock
    {
        private readonly SemaphoreSlim _Semaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Disposing the result releases the lock.
        /// </summary>
        public async Task<IDisposable> LockAsync(CancellationToken ct = default)
        {
            await _Semaphore.WaitAsync(ct);
            return new Releaser(_Semaphore);
        }

        private sealed class Releaser : IDisposable
        {
            private SemaphoreSlim _Semaphore;

            public Releaser(SemaphoreSlim semaphore)
            {
                _Semaphore = semaphore;
            }

            public void Dispose()
            {
                Interlocked.Exchange(ref _Semaphore, null)?.Release();
            }
        }
    }
}
