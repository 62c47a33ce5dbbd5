using Xunit;

// The game, the editor and the Flash wrapper keep process-wide singletons and one window thread: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
