using Xunit;

// The forms of the tests share one thread's window queue under Mono; they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
