using Xunit;

// The packet identifier rules and the display host stand-in belong to the process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
