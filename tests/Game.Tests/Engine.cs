using Xunit;

// The engine stand-in's state is static (one player loop, one scene): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
