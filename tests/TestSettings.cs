using Xunit;

// The tests swap Console.Out and share the services' static state: they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
