using Xunit;

// The library keeps its state in static fields (settings, device tables, servers), so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
