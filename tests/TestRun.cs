using Xunit;

// Mono's type loader can crash the test host when collections running side by side fail to load
// WPF types at the same moment, so the collections run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
