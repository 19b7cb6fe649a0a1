using Xunit;

// The game keeps singletons in statics: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
