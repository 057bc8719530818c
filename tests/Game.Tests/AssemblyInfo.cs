using Xunit;

// The game and the engine stand-in keep static state: tests run one at a time, each from a fresh start.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
