/*
 * Runs background rebuilds so that only the newest request is committed. RequestRefresh raises a
 * generation counter, stores the latest request, cancels any running build and starts a single
 * worker task if none is running. The worker builds the current request on a thread-pool thread,
 * then commits it through runOnUiThread, but only if its generation is still the newest. It keeps
 * looping until a build ends with no newer request pending, then clears the refreshing flag and
 * completes the task returned by WaitForLatestCommitAsync. Every shared field is guarded by
 * syncRoot; build runs outside the lock and commit runs inside it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public sealed class TableRefreshCoordinator<TRequest, TResult> : IDisposable
    {
        private readonly Func<long, TRequest, CancellationToken, TResult> build;
        private readonly Action<long, TRequest, TResult> commit;
        private readonly Action<Action> runOnUiThread;
        private readonly Action<bool> refreshStateChanged;
        private readonly Action<long, TRequest, Exception> buildFailed;
        private readonly object syncRoot = new object();

        private TRequest latestRequest;
        private CancellationTokenSource activeCancellation;
        /// <summary>
        /// Starts out already completed, so waiting before any request returns at once; a fresh
        /// incomplete source replaces it each time a worker starts.
        /// </summary>
        private TaskCompletionSource<bool> idleCompletion;
        /// <summary>
        /// Example: requests arriving as generations 1, 2 and 3 while build 1 runs are coalesced;
        /// the worker skips 2, builds 3, and committedGeneration moves from 0 straight to 3.
        /// </summary>
        private long requestedGeneration;
        private long committedGeneration;
        private bool workerRunning;
        private bool isRefreshing;
        private bool disposed;

        /// <summary>
        /// Wraps a build that ignores the generation. A null build is passed on as null so that the
        /// other constructor's check throws.
        /// </summary>
        public TableRefreshCoordinator(
            Func<TRequest, CancellationToken, TResult> build,
            Action<long, TRequest, TResult> commit,
            Action<Action> runOnUiThread,
            Action<bool> refreshStateChanged = null,
            Action<long, TRequest, Exception> buildFailed = null)
            : this(
                build == null
                    ? (Func<long, TRequest, CancellationToken, TResult>)null
                    : (generation, request, token) => build(request, token),
                commit,
                runOnUiThread,
                refreshStateChanged,
                buildFailed)
        {
        }

        public TableRefreshCoordinator(
            Func<long, TRequest, CancellationToken, TResult> build,
            Action<long, TRequest, TResult> commit,
            Action<Action> runOnUiThread,
            Action<bool> refreshStateChanged = null,
            Action<long, TRequest, Exception> buildFailed = null)
        {
            if (build == null)
            {
                throw new ArgumentNullException("build");
            }
            if (commit == null)
            {
                throw new ArgumentNullException("commit");
            }
            if (runOnUiThread == null)
            {
                throw new ArgumentNullException("runOnUiThread");
            }

            this.build = build;
            this.commit = commit;
            this.runOnUiThread = runOnUiThread;
            this.refreshStateChanged = refreshStateChanged;
            this.buildFailed = buildFailed;
            // Must be set so that WaitForLatestCommitAsync has a task to return before any request
            // arrives.
            this.idleCompletion = CreateCompletedCompletion();
        }

        public long RequestedGeneration
        {
            get
            {
                lock (syncRoot)
                {
                    return requestedGeneration;
                }
            }
        }

        public long CommittedGeneration
        {
            get
            {
                lock (syncRoot)
                {
                    return committedGeneration;
                }
            }
        }

        public bool IsRefreshing
        {
            get
            {
                lock (syncRoot)
                {
                    return isRefreshing;
                }
            }
        }

        /// <summary>
        /// A generation counts as current only while no newer request exists; a result committed as
        /// 4 stops being current as soon as request 5 is issued.
        /// </summary>
        public bool IsCommittedGenerationCurrent(long generation)
        {
            lock (syncRoot)
            {
                return !disposed && requestedGeneration == generation && committedGeneration == generation;
            }
        }

        public long RequestRefresh(TRequest request)
        {
            bool shouldStartWorker = false;
            bool enteredRefreshingState = false;
            long generation;

            lock (syncRoot)
            {
                // After Dispose nothing is queued, and the caller gets back the last generation
                // issued.
                if (disposed)
                {
                    return requestedGeneration;
                }

                generation = ++requestedGeneration;
                latestRequest = request;

                if (activeCancellation != null)
                {
                    // Lets a running build stop early; the worker still goes round its loop and
                    // picks up the new request.
                    activeCancellation.Cancel();
                }

                // A running worker reads latestRequest on its next pass, so at most one worker
                // task exists at a time.
                if (!workerRunning)
                {
                    workerRunning = true;
                    isRefreshing = true;
                    idleCompletion = new TaskCompletionSource<bool>();
                    shouldStartWorker = true;
                    enteredRefreshingState = true;
                }
            }

            // Notifying after the lock is released means the UI callback is never invoked while
            // syncRoot is held.
            if (enteredRefreshingState)
            {
                NotifyRefreshingState(true);
            }

            if (shouldStartWorker)
            {
                Task.Factory.StartNew(
                    ProcessRequests,
                    CancellationToken.None,
                    TaskCreationOptions.None,
                    TaskScheduler.Default);
            }

            return generation;
        }

        /// <summary>
        /// The task completes when the worker ends or on Dispose. A request made after the worker
        /// has ended creates a new task, which an earlier caller never sees.
        /// </summary>
        public Task WaitForLatestCommitAsync()
        {
            lock (syncRoot)
            {
                return idleCompletion.Task;
            }
        }

        private void ProcessRequests()
        {
            while (true)
            {
                long generation;
                TRequest request;
                CancellationTokenSource cancellation;

                lock (syncRoot)
                {
                    if (disposed)
                    {
                        FinishWorkerLocked();
                        return;
                    }

                    // Takes the newest generation rather than the one that started the worker, so
                    // intermediate requests are never built.
                    generation = requestedGeneration;
                    request = latestRequest;
                    // A new source is needed on each pass because the previous one may already be
                    // cancelled, and it is disposed at the end of that pass.
                    cancellation = new CancellationTokenSource();
                    activeCancellation = cancellation;
                }

                TResult result = default(TResult);
                Exception buildError = null;
                bool buildCanceled = false;

                try
                {
                    result = build(generation, request, cancellation.Token);
                }
                catch (OperationCanceledException)
                {
                    buildCanceled = true;
                }
                catch (Exception exception)
                {
                    buildError = exception;
                }

                bool stillLatest;
                lock (syncRoot)
                {
                    stillLatest = !disposed && generation == requestedGeneration;
                }

                // Errors from builds already superseded by a newer request are dropped; only the
                // newest generation's failure is reported.
                if (buildError != null && stillLatest && buildFailed != null)
                {
                    buildFailed(generation, request, buildError);
                }

                // Checking IsCancellationRequested also catches a newer request that arrived after
                // stillLatest was read, including when build ignored the token.
                if (buildError == null && !buildCanceled && stillLatest && !cancellation.IsCancellationRequested)
                {
                    buildError = TryCommit(generation, request, result);
                    if (buildError != null && buildFailed != null)
                    {
                        buildFailed(generation, request, buildError);
                    }
                }

                bool shouldFinish;
                lock (syncRoot)
                {
                    // Clears the field only if it still holds this loop's source. RequestRefresh
                    // may already have cancelled it. The source is disposed here, under the lock,
                    // so RequestRefresh or Dispose never cancels a disposed source.
                    if (ReferenceEquals(activeCancellation, cancellation))
                    {
                        activeCancellation = null;
                    }
                    cancellation.Dispose();

                    // The worker stops once its generation is the newest, whether the build
                    // succeeded, failed or was cancelled; otherwise it loops to serve the newer
                    // request.
                    shouldFinish = disposed || generation == requestedGeneration;
                    if (shouldFinish)
                    {
                        FinishWorkerLocked();
                    }
                }

                if (shouldFinish)
                {
                    NotifyRefreshingState(false);
                    return;
                }
            }
        }

        /// <summary>
        /// error is read as soon as runOnUiThread returns, so a commit failure is seen only if the
        /// action has run by then. The generation is checked again on the UI thread because a newer
        /// request may arrive while the call is being marshalled.
        /// </summary>
        private Exception TryCommit(long generation, TRequest request, TResult result)
        {
            Exception error = null;

            runOnUiThread(() =>
            {
                lock (syncRoot)
                {
                    if (disposed || generation != requestedGeneration)
                    {
                        return;
                    }

                    try
                    {
                        commit(generation, request, result);
                        // Advances only when commit returns without throwing.
                        committedGeneration = generation;
                    }
                    catch (Exception exception)
                    {
                        error = exception;
                    }
                }
            });

            return error;
        }

        /// <summary>
        /// Callers must hold syncRoot. TrySetResult tolerates a source that is already complete,
        /// for example when Dispose runs after the worker has finished.
        /// </summary>
        private void FinishWorkerLocked()
        {
            workerRunning = false;
            isRefreshing = false;
            idleCompletion.TrySetResult(true);
        }

        /// <summary>
        /// The state is checked again when the callback runs on the UI thread, so a queued
        /// notification that no longer matches isRefreshing is skipped.
        /// </summary>
        private void NotifyRefreshingState(bool expectedState)
        {
            if (refreshStateChanged == null)
            {
                return;
            }

            runOnUiThread(() =>
            {
                lock (syncRoot)
                {
                    if (isRefreshing != expectedState)
                    {
                        return;
                    }
                }

                refreshStateChanged(expectedState);
            });
        }

        /// <summary>
        /// Calling it again does nothing. A build in progress is cancelled, and its later commit is
        /// blocked by the disposed check.
        /// </summary>
        public void Dispose()
        {
            lock (syncRoot)
            {
                if (disposed)
                {
                    return;
                }

                disposed = true;
                if (activeCancellation != null)
                {
                    activeCancellation.Cancel();
                }
                FinishWorkerLocked();
            }

            NotifyRefreshingState(false);
        }

        private static TaskCompletionSource<bool> CreateCompletedCompletion()
        {
            var completion = new TaskCompletionSource<bool>();
            completion.SetResult(true);
            return completion;
        }
    }
}
