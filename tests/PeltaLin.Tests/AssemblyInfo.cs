using Xunit;

// The socket, timer and background-task tests wait on the thread pool; run the classes one after another so
// a busy pool under CI does not time them out.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
