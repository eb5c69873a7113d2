using Xunit;

// The Unity stand-in is one player: tests take turns with it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
